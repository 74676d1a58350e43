// Stand-in for the game's HTTP server: answers the .aspx endpoints that the game's scripts post
// to, in the line formats their parsers read (lines joined by CRLF), from the state in Store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Func<Dictionary<string, string>, string>> endpoints;
		Thread loop;

		public Store Store { get; private set; }
		public int Port { get; private set; }

		/// <summary>Each request, as "endpoint DeviceID=..&..", in order.</summary>
		public List<string> Requests { get; } = new List<string>();

		public Server(int port, int version)
		{
			Port = port;
			Store = new Store(version);
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			endpoints = new Dictionary<string, Func<Dictionary<string, string>, string>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "GetUserProfileInfov3.aspx", Store.GetUserProfileInfo },
			};
		}

		public void Start()
		{
			listener.Start();
			loop = new Thread(Serve) { IsBackground = true };
			loop.Start();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			string endpoint = Path.GetFileName(context.Request.Url.AbsolutePath);
			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			Dictionary<string, string> form = ParseForm(body);
			string answer;
			int status = 200;
			lock (Store)
			{
				Requests.Add(endpoint + " " + body);
				Func<Dictionary<string, string>, string> handler;
				if (!endpoints.TryGetValue(endpoint, out handler))
				{
					status = 404;
					answer = "unknown endpoint";
				}
				else
				{
					try
					{
						answer = handler(form);
					}
					catch (Exception e)
					{
						status = 400;
						answer = e.Message;
					}
				}
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>The fields of a URL-encoded form body.</summary>
		static Dictionary<string, string> ParseForm(string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
				form[key] = value;
			}
			return form;
		}

		public void Dispose()
		{
			if (listener.IsListening) listener.Stop();
			listener.Close();
		}
	}
}
