// Stand-in for the zip helper the game calls: extraction is done by System.IO.Compression.
using System.IO;
using System.IO.Compression;
public static class ZipFile {
	public static void UnZip(string folder, byte[] bytes) { using var z = new ZipArchive(new MemoryStream(bytes)); z.ExtractToDirectory(folder, true); }
}
