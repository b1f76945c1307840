// Stand-in for the studio's house-ad server (mads.example), which can't be had here: a small HTTP proxy on 127.0.0.1
// that answers the three requests houseadnew makes, so that its URLs stay as written and the setting
// http_proxy=http://127.0.0.1:PORT points it at this machine. Start: dotnet HouseAdServer.dll PORT
//   /md.request.php?s=SLOT        the slot's ad: "ok-vg-CLICK_URL-vg-IMAGE_URL"
//   /ad.png                       the ad's picture, a blank 300x250 placeholder
//   /click.php?s=SLOT&givelink=1  the link that the ad leads to, as plain text
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public static class HouseAdServer
{
	/// <summary>When set, the answer to an ad request in place of the ad (a test's broken server).</summary>
	public static string adReply;

	public static void Main (string[] args)
	{
		Console.WriteLine ("House-ad server stand-in on 127.0.0.1:" + Start (int.Parse (args[0])));
		Thread.Sleep (Timeout.Infinite);
	}

	/// <summary>Listens on loopback (port 0: any free port) and returns the port.</summary>
	public static int Start (int port)
	{
		TcpListener listener = new TcpListener (IPAddress.Loopback, port);
		listener.Start ();
		Task.Run (async () =>
		{
			while (true)
			{
				TcpClient client = await listener.AcceptTcpClientAsync ();
				_ = Task.Run (() => Answer (client));
			}
		});
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	static void Answer (TcpClient client)
	{
		using (client)
		{
			NetworkStream stream = client.GetStream ();
			StreamReader reader = new StreamReader (stream);
			Uri url = new Uri (new Uri ("http://mads.example"), reader.ReadLine ().Split (' ')[1]);
			while (!string.IsNullOrEmpty (reader.ReadLine ()))
			{
			}
			string site = "http://" + url.Authority, slot = HttpUtility.ParseQueryString (url.Query)["s"];
			byte[] body = null;
			switch (url.AbsolutePath)
			{
			case "/md.request.php":
				body = Encoding.UTF8.GetBytes (adReply ?? "ok-vg-" + site + "/click.php?s=" + slot + "-vg-" + site + "/ad.png");
				break;
			case "/ad.png":
				body = File.ReadAllBytes (Path.Combine (AppContext.BaseDirectory, "placeholder.png"));
				break;
			case "/click.php":
				body = Encoding.UTF8.GetBytes (site + "/landing.php?s=" + slot);
				break;
			}
			string status = body != null ? "200 OK" : "404 Not Found";
			body = body ?? new byte[0];
			stream.Write (Encoding.ASCII.GetBytes ("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
			stream.Write (body);
		}
	}
}
