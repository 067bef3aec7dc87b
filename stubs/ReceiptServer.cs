// Stand-in for the game's receipt server (not rebuilt): answers POSTs to /inapp/index.php/api/inapp/verify
// on 127.0.0.1 with {"status_code": "001"} only when a test's own call has set approve and the posted
// hash is the MD5 of the URL-unescaped signed_data; with "002" otherwise.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class ReceiptServer
{
	public const string VerifyPath = "/inapp/index.php/api/inapp/verify";
	public bool approve = false;
	public readonly string url;
	HttpListener listener = new HttpListener();

	public ReceiptServer(int port)
	{
		url = "http://127.0.0.1:" + port + VerifyPath;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Thread thread = new Thread(serve);
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void serve()
	{
		try
		{
			while (true)
				answer(listener.GetContext());
		}
		catch (Exception)
		{
			// The listener was closed.
		}
	}

	void answer(HttpListenerContext context)
	{
		if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != VerifyPath)
		{
			context.Response.StatusCode = 404;
			context.Response.Close();
			return;
		}
		JObject request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
		byte[] signedData = Encoding.UTF8.GetBytes(WebUtility.UrlDecode((string)request["signed_data"]));
		bool hashMatches = Convert.ToHexString(MD5.HashData(signedData)).Equals((string)request["hash"], StringComparison.OrdinalIgnoreCase);
		byte[] body = Encoding.UTF8.GetBytes("{\"status_code\": \"" + (approve && hashMatches ? "001" : "002") + "\"}");
		context.Response.ContentType = "application/json";
		context.Response.Close(body, false);
	}
}
