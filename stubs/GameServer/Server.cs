// Stand-in for the game's HTTP server: answers the .aspx endpoints that the game's scripts post
// to, in the line formats their parsers read (lines joined by CRLF), from the state in Store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Func<Dictionary<string, string>, string>> endpoints;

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
				{ "GetProfileInfo.aspx", Store.GetProfileInfo },
				{ "ChangeUserName.aspx", Store.ChangeUserName },
				{ "BuyModel2.aspx", Store.BuyModel },
				{ "ChangeCoins.aspx", Store.ChangeCoins },
				{ "BuyPremium.aspx", Store.BuyPremium },
				{ "AddGoldCoinsAndroid.aspx", Store.AddGoldCoins },
				{ "CreateSession.aspx", Store.CreateSession },
				{ "GetSessionState.aspx", Store.GetSessionState },
				{ "DeleteSession.aspx", Store.DeleteSession },
				{ "remove5coins.aspx", Store.RemoveFiveCoins },
				{ "UpdateSession.aspx", Store.UpdateSession },
				{ "RoundResults.aspx", Store.RoundResults },
			};
		}

		public void Start()
		{
			listener.Start();
			Serve();
		}

		async void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		/// <summary>Answers one request; a client that goes away before the answer is let go.</summary>
		async void Answer(HttpListenerContext context)
		{
			try
			{
				string endpoint = Path.GetFileName(context.Request.Url.AbsolutePath);
				string body = await new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEndAsync();
				int status;
				string answer = Handle(endpoint, body, out status);
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.StatusCode = status;
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				// The client went away, or the server stopped, before the answer.
			}
		}

		string Handle(string endpoint, string body, out int status)
		{
			status = 200;
			lock (Store)
			{
				Requests.Add(endpoint + " " + body);
				Func<Dictionary<string, string>, string> handler;
				if (!endpoints.TryGetValue(endpoint, out handler))
				{
					status = 404;
					return "unknown endpoint";
				}
				try
				{
					return handler(ParseForm(body));
				}
				catch (UnauthorizedAccessException e)
				{
					status = 402;
					return e.Message;
				}
				catch (Exception e)
				{
					status = 400;
					return e.Message;
				}
			}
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
