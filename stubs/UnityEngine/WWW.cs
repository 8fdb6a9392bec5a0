// Stand-in for the Unity engine (part): WWW and WWWForm — a real HTTP request through HttpClient, honouring http_proxy / no_proxy.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	public class WWW : IDisposable
	{
		static readonly object s_Lock = new object();
		static readonly Dictionary<string, HttpClient> s_Clients = new Dictionary<string, HttpClient>();
		static readonly List<WWW> s_Pending = new List<WWW>();

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly Task m_Task;
		volatile bool m_Done;
		string m_Error, m_Text = "";

		// a POST of the form (form-urlencoded), started at once
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			HttpClient client = Client(new Uri(url));
			lock (s_Lock) s_Pending.Add(this);
			m_Task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = await client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields), m_Cancel.Token);
					m_Text = System.Text.Encoding.UTF8.GetString(await r.Content.ReadAsByteArrayAsync());
					if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { m_Error = e.Message; }
				finally { m_Done = !m_Cancel.IsCancellationRequested; lock (s_Lock) s_Pending.Remove(this); }
			});
		}

		public string url { get; }
		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public string text { get { return m_Done ? m_Text : ""; } }
		public void Dispose() { m_Cancel.Cancel(); }

		// one client per proxy setting; the environment is read per request, so a test may change http_proxy
		static HttpClient Client(Uri uri)
		{
			string proxy = Env(uri.Scheme == "https" ? "https_proxy" : "http_proxy");
			string noProxy = Env("no_proxy");
			if (proxy != null && noProxy != null)
				foreach (string n in noProxy.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
					if (n == "*" || uri.Host == n.TrimStart('.') || uri.Host.EndsWith("." + n.TrimStart('.'))) proxy = null;
			lock (s_Lock)
			{
				if (!s_Clients.TryGetValue(proxy ?? "", out HttpClient c))
				{
					var h = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy != null ? new WebProxy(proxy.Contains("://") ? proxy : "http://" + proxy) : null };
					s_Clients[proxy ?? ""] = c = new HttpClient(h);
				}
				return c;
			}
		}
		static string Env(string name)
		{
			string v = Environment.GetEnvironmentVariable(name) ?? Environment.GetEnvironmentVariable(name.ToUpperInvariant());
			return string.IsNullOrWhiteSpace(v) ? null : v.Trim();
		}

		// the frame loop waits (up to a frame's real time) for requests in flight
		internal static void WaitPending(float seconds)
		{
			Task[] tasks;
			lock (s_Lock) tasks = s_Pending.ConvertAll(w => w.m_Task).ToArray();
			if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(seconds));
		}
	}
}
