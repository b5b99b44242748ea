// Stand-in for the phone's screen and touch: one text line a touch, delivered through NGUI's UICamera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// click &lt;object name or path&gt; | type &lt;object name or path&gt; &lt;text&gt; | show | wait &lt;seconds&gt;
/// </summary>
public static class TouchScreen
{
	/// <summary>Runs one touch line; returns what it prints.</summary>
	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		GameObject go = words.Length > 1 ? Find(words[1]) : null;
		switch (words[0])
		{
		case "click":
			if (go == null) return "no active object " + (words.Length > 1 ? words[1] : "");
			UICamera.Click(go);
			return "";
		case "type":
			List<UIInput> inputs = go != null ? GameObject.HeldComponents<UIInput>(go) : new List<UIInput>();
			if (inputs.Count == 0) return "no active input " + (words.Length > 1 ? words[1] : "");
			inputs[0].value = words.Length > 2 ? words[2] : "";
			return "";
		case "show":
			return Show();
		case "wait":
			Engine.RunRealtime(float.Parse(words[1], CultureInfo.InvariantCulture));
			return "";
		}
		return "click <object> | type <object> <text> | show | wait <seconds>";
	}

	/// <summary>The active object whose path is the given one, or ends with it, or whose name it is.</summary>
	public static GameObject Find(string nameOrPath)
	{
		GameObject byName = null;
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			string path = PathOf(go);
			if (path == nameOrPath || path.EndsWith("/" + nameOrPath))
				return go;
			if (byName == null && go.name == nameOrPath)
				byName = go;
		}
		return byName;
	}

	/// <summary>Each active object that has labels or takes a click: its path, its labels' text, '*' when clickable.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			StringBuilder labels = new StringBuilder();
			foreach (UILabel label in GameObject.HeldComponents<UILabel>(go))
				labels.Append(" \"").Append(label.text).Append('"');
			bool clickable = IsClickable(go);
			if (clickable || labels.Length > 0)
				sb.Append(clickable ? "* " : "  ").Append(PathOf(go)).Append(labels).Append('\n');
		}
		return sb.ToString();
	}

	static bool IsClickable(GameObject go)
	{
		foreach (MonoBehaviour mb in GameObject.HeldComponents<MonoBehaviour>(go))
		{
			UIEventListener listener = mb as UIEventListener;
			if (listener != null ? listener.onClick != null : UICamera.FindMethod(mb.GetType(), "OnClick") != null)
				return true;
		}
		return false;
	}

	static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			path = t.name + "/" + path;
		return path;
	}
}
