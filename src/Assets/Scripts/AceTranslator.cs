using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns text keys (TextKeys) into the player's text, from the string table shipped in
/// Resources/Localization/English.txt and the older texts of Translation. A key that isn't in the table is
/// shown as it is (so text that is already translated passes through).
/// </summary>
public static class AceTranslator
{
	private const string StringTablePath = "Localization/English";

	private static Dictionary<string, string> s_Texts = null;

	/// <summary>
	/// The text for the key.
	/// </summary>
	public static string Translate(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}

		string text;

		if (Texts.TryGetValue(key, out text))
		{
			return text;
		}

		return key;
	}

	/// <summary>
	/// The text for the key with its placeholders ({0}, {1}...) filled by the arguments.
	/// </summary>
	public static string Translate(string key, params object[] args)
	{
		string text = Translate(key);

		if (args == null || args.Length == 0)
		{
			return text;
		}

		try
		{
			return string.Format(text, args);
		}
		catch (System.FormatException)
		{
			Debug.LogError("AceTranslator: bad placeholders in the text of " + key);
			return text;
		}
	}

	private static Dictionary<string, string> Texts
	{
		get
		{
			if (s_Texts == null)
			{
				LoadStringTable();
			}

			return s_Texts;
		}
	}

	private static void LoadStringTable()
	{
		s_Texts = new Dictionary<string, string>();

		// the older texts that stand for these keys
		s_Texts[TextKeys.Wave] = Translation.WAVE;
		s_Texts[TextKeys.Editor_RestartLevel] = Translation.RESTART_LEVEL;
		s_Texts[TextKeys.Editor_ReturnMainMenuConfirm] = Translation.RETURN_TO_MAIN_MENU;
		s_Texts[TextKeys.Success_Level_Complete] = Translation.SUCCESS;

		TextAsset table = Resources.Load(StringTablePath, typeof(TextAsset)) as TextAsset;

		if (table == null)
		{
			Debug.LogError("AceTranslator: there is no string table at Resources/" + StringTablePath);
			return;
		}

		string[] lines = table.text.Split('\n');

		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			int separator = line.IndexOf('=');

			if (line.TrimStart().StartsWith("#") || separator <= 0)
			{
				continue;
			}

			string key = line.Substring(0, separator).Trim();
			string text = line.Substring(separator + 1).TrimStart(' ', '\t').Replace("\\n", "\n");

			s_Texts[key] = text;
		}
	}
}
