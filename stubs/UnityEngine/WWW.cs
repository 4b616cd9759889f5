// Stand-in for UnityEngine.WWW (Unity 4): reads a local file (a plain path or a file:// URL) at once; text, bytes,
// texture, error, isDone. Other URLs fail with an error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {
	public sealed class WWW : IDisposable {
		readonly byte[] data;
		public WWW(string url) {
			try {
				var path = url;
				if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) path = new Uri(url).LocalPath;
				else if (url.Contains("://")) throw new IOException("only local files can be read here");
				data = File.ReadAllBytes(path);
			}
			catch (Exception ex) {
				error = ex.Message;
			}
		}
		public string error { get; }
		public bool isDone { get { return true; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text {
			get {
				if (data == null) return "";
				var s = Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public Texture2D texture {
			get {
				var t = new Texture2D(8, 8);
				t.LoadImage(data);
				return t;
			}
		}
		public void Dispose() { }
	}
}
