// Stand-in for the game's score server and store server, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;
public static class Server {
	static void Main(string[] a) {
		string G(string k, string d) { int i = Array.IndexOf(a, k); return i >= 0 && i + 1 < a.Length ? a[i + 1] : d; }
		int port = int.Parse(G("--port", "5080"));
		Start(port, int.Parse(G("--store-version", "0")), G("--store-dir", Path.Combine("src", "StreamingAssets", "store_preload")));
		Console.WriteLine($"http://127.0.0.1:{port}/");
		Thread.Sleep(-1);
	}
	public static HttpListener Start(int port, int storeVersion, string storeDir) {
		var l = new HttpListener();
		l.Prefixes.Add($"http://127.0.0.1:{port}/");
		l.Start();
		var list = new List<(string name, int kills, int coins, DateTime t)>();
		new Thread(() => {
			try { while (true) {
				var c = l.GetContext(); var q = c.Request; var p = q.Url.AbsolutePath; byte[] b = null;
				try {
					if (p == "/scores" && q.HttpMethod == "POST") {
						var f = HttpUtility.ParseQueryString(new StreamReader(q.InputStream).ReadToEnd());
						list.Add((f["name"], int.Parse(f["kills"]), int.Parse(f["coins"]), DateTime.UtcNow));
						b = Encoding.UTF8.GetBytes("ok");
					} else if (p == "/scores") {
						var from = DateTime.UtcNow.AddSeconds(-double.Parse(q.QueryString["from_ts"]));
						b = JsonSerializer.SerializeToUtf8Bytes(list.Where(e => e.t >= from).OrderByDescending(e => e.coins + e.kills)
							.Select(e => new { e.name, e.kills, e.coins }));
					} else if (p == "/store/currentVersion") b = Encoding.UTF8.GetBytes(storeVersion + "");
					else if (p == $"/store/store-{storeVersion}.zip") {
						var m = new MemoryStream(); ZipFile.CreateFromDirectory(storeDir, m); b = m.ToArray();
					}
					if (b == null) c.Response.StatusCode = 404; else c.Response.OutputStream.Write(b);
				} catch { c.Response.StatusCode = 500; }
				c.Response.Close();
			} } catch { }
		}) { IsBackground = true }.Start();
		return l;
	}
}
