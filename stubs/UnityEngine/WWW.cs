// Stand-in for part of the Unity engine: WWW and WWWForm, real HTTP GETs and form POSTs through one shared HttpClient
// (default proxy settings, so the standard http_proxy variable is honoured).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient();
		internal static int pending;
		volatile bool done;
		byte[] bytes = new byte[0];

		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>Null on success; the status ("404 Not Found") or the network error otherwise.</summary>
		public string error { get; private set; }
		public bool isDone { get { return done; } }
		public Texture2D texture { get { return new Texture2D(1, 1); } }

		/// <summary>A GET, or a POST of the form's url-encoded body.</summary>
		public WWW(string url, WWWForm form = null)
		{
			var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (form != null)
				request.Content = new ByteArrayContent(form.data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
			Interlocked.Increment(ref pending);
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
			finally { done = true; Interlocked.Decrement(ref pending); }
		}
	}

	/// <summary>A url-encoded form: "key=value&amp;key2=value2", escaped with Uri.EscapeDataString, in the order added.</summary>
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}
}
