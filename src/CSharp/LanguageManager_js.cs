using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The interface texts: StreamingAssets/Localization/<language>.txt, UTF-8, one "key=value" a line,
// blank lines and lines starting with "//" skipped, "\n" in a value is a new line.
public static class LanguageManager_js {
	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	public static void LoadLanguageFile(Language_js lang) {
		texts.Clear();
		string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "Localization"), lang + ".txt");
		foreach (string line in File.ReadAllLines(path, System.Text.Encoding.UTF8)) {
			int i = line.IndexOf('=');
			if (line.Trim() == string.Empty || line.StartsWith("//") || i < 0) continue;
			texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Replace("\\n", "\n");
		}
	}

	// The text of a key; an unknown key is its own text.
	public static string GetText(string key) {
		string text;
		return key != null && texts.TryGetValue(key, out text) ? text : key;
	}
}
