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

public static class Server
{
	static void Main(string[] args)
	{
		string Setting(string flag, string otherwise)
		{
			int index = Array.IndexOf(args, flag);
			return index >= 0 && index + 1 < args.Length ? args[index + 1] : otherwise;
		}
		int port = int.Parse(Setting("--port", "5080"));
		int storeVersion = int.Parse(Setting("--store-version", "0"));
		string storeDir = Setting("--store-dir", Path.Combine("src", "StreamingAssets", "store_preload"));
		Start(port, storeVersion, storeDir);
		Console.WriteLine($"http://127.0.0.1:{port}/");
		Thread.Sleep(-1);
	}

	public static HttpListener Start(int port, int storeVersion, string storeDir)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add($"http://127.0.0.1:{port}/");
		listener.Start();
		var entries = new List<(string name, int kills, int coins, DateTime time)>();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					var context = listener.GetContext();
					var request = context.Request;
					var path = request.Url.AbsolutePath;
					byte[] body = null;
					try
					{
						if (path == "/scores" && request.HttpMethod == "POST")
						{
							var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
							entries.Add((form["name"], int.Parse(form["kills"]), int.Parse(form["coins"]), DateTime.UtcNow));
							body = Encoding.UTF8.GetBytes("ok");
						}
						else if (path == "/scores")
						{
							var from = DateTime.UtcNow.AddSeconds(-double.Parse(request.QueryString["from_ts"]));
							var recent = entries.Where(entry => entry.time >= from).OrderByDescending(entry => entry.coins + entry.kills);
							body = JsonSerializer.SerializeToUtf8Bytes(recent.Select(entry => new { entry.name, entry.kills, entry.coins }));
						}
						else if (path == "/store/currentVersion")
							body = Encoding.UTF8.GetBytes(storeVersion + "");
						else if (path == $"/store/store-{storeVersion}.zip")
						{
							var zip = new MemoryStream();
							ZipFile.CreateFromDirectory(storeDir, zip);
							body = zip.ToArray();
						}
						if (body == null)
							context.Response.StatusCode = 404;
						else
							context.Response.OutputStream.Write(body);
					}
					catch
					{
						context.Response.StatusCode = 500;
					}
					context.Response.Close();
				}
			}
			catch
			{
			}
		}) { IsBackground = true }.Start();
		return listener;
	}
}
