/*
 * Loads a key=value text resource matching the device language (Chinese for both Chinese settings,
 * otherwise English) when Instance is first touched, and serves lookups through GetValue.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class LocalizationManager
{
	public static LocalizationManager Instance { get; } = new LocalizationManager();

	public LocalizationManager()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				language = chinese;
				break;
			default:
				language = english;
				break;
		}

		dic.Clear();
		var text = Resources.Load<TextAsset>("Language/"+language).text;

		string[] text_lines = text.Split('\n');

		foreach (var line in text_lines)
		{
			if (line == null)
				continue;
			// Only the first two parts are used, so any value that contains "=" is cut short at
			// that point.
			string[] words = line.Split('=');
			if (words.Length < 2)
				continue;

			// Add throws if a key appears twice, which would abort construction.
			dic.Add(words[0], words[1]);
		}
	}

	public const string chinese = "Chinese";
	public const string english = "English";
	public string language = "English";

	Dictionary<string, string> dic = new Dictionary<string, string>();

	public string GetValue(string key)
	{
		// A missing key returns null instead of throwing.
		if (dic.ContainsKey(key) == false)
			return null;

		string value;
		dic.TryGetValue(key,out value);

		return value;
	}
}
