// Stand-in for the Unity engine (UnityEngine): WWW, a download started at construction that runs on a
// background task and sets isDone when it ends (real HTTP through HttpClient; file:// URLs read the file),
// not the real engine. A coroutine that yields a WWW resumes once isDone is true.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		volatile bool done;
		readonly Task fetch;
		byte[] data = new byte[0];
		string err;

		// GET.
		public WWW(string url) : this(url, null, null) { }
		// POST of postData, with the request headers given (Content-Type defaults to a form post).
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			fetch = Task.Run(() => Fetch(postData, headers));
		}

		public string url { get; }
		// A server on this machine answers before the script looks again: the first look waits for the
		// answer (10 s at most), so runs do not depend on how fast the machine is.
		public bool isDone
		{
			get
			{
				if (!done) ((IAsyncResult)fetch).AsyncWaitHandle.WaitOne(10000);
				return done;
			}
		}
		public byte[] bytes => data;
		public string text => Encoding.UTF8.GetString(data);
		// null on success, else what went wrong (e.g. "404 Not Found").
		public string error => err;

		// The downloaded image as a new texture; data that is no image gives an empty 8x8 texture, as the engine
		// gives a small placeholder picture.
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				if (!t.LoadImage(data)) t = new Texture2D(8, 8, TextureFormat.ARGB32, false);
				return t;
			}
		}

		public void Dispose() { }

		async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile)
				{
					data = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var kv in headers)
					{
						if (req.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							req.Content.Headers.Remove(kv.Key);
							req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
						else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				using (HttpResponseMessage res = await http.SendAsync(req))
				{
					data = await res.Content.ReadAsByteArrayAsync();
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			finally
			{
				done = true;
			}
		}
	}
}
