using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks up the UI texts by id. The table is Resources/Text/TextTable: one entry a line,
/// "Name&lt;TAB&gt;text", where Name is the TextTypeEnum or ConfirmTypeEnum member name and "\n" in the
/// text stands for a line break. An id missing from the table comes back as its own name.
/// </summary>
public class TextManager
{
	private static TextManager _instance = null;

	private Dictionary<string, string> texts = null;

	public static TextManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TextManager();
			}
			return _instance;
		}
	}

	public string GetText(TextTypeEnum type)
	{
		return Find(type.ToString());
	}

	public string GetConfirm(ConfirmTypeEnum type)
	{
		return Find(type.ToString());
	}

	private string Find(string name)
	{
		if (texts == null)
		{
			Load();
		}

		string text;
		if (texts.TryGetValue(name, out text))
		{
			return text;
		}
		return name;
	}

	private void Load()
	{
		texts = new Dictionary<string, string>();

		TextAsset ta = Resources.Load("Text/TextTable") as TextAsset;
		if (ta == null)
		{
			csDebug.e("TextTable not found");
			return;
		}

		foreach (string raw in ta.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int tab = line.IndexOf('\t');
			if (tab <= 0)
			{
				continue;
			}
			texts[line.Substring(0, tab).Trim()] = line.Substring(tab + 1).Replace("\\n", "\n");
		}
	}
}
