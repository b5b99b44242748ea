// Stand-in for the phone's screen and touch: one text line a touch, delivered through NGUI's UICamera.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// click &lt;object&gt; | type &lt;object&gt; &lt;text&gt; | drag &lt;object&gt; &lt;dx&gt; &lt;dy&gt; | press &lt;object&gt; |
/// release &lt;object&gt; | show | wait &lt;seconds&gt;. An object is given by its name or path (or the end of its path), as
/// show prints it: where several active objects share a path, each gets its ordinal among its siblings (BuildingUnit#3).
/// </summary>
public static class TouchScreen
{
	/// <summary>Runs one touch line; returns what it prints. An object's path may hold spaces (UI Root/...).</summary>
	public static string Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0)
			return "";
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		GameObject go;
		switch (verb)
		{
		case "click":
		case "press":
		case "release":
			go = Reach(Find(rest));
			if (go == null) return "no active object " + rest;
			if (!Catches(go)) return "";
			if (verb == "release")
			{
				UICamera.Release(go);
				return "";
			}
			PutFinger(go);
			if (verb == "press")
				UICamera.Press(go, true);
			else
				UICamera.Click(go);
			return "";
		case "drag":
			string[] words = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			go = words.Length > 2 ? Reach(Find(string.Join(" ", words, 0, words.Length - 2))) : null;
			if (go == null) return "no active object " + rest;
			if (!Catches(go)) return "";
			// The finger goes down on the object, moves that many pixels, and lifts: no click follows a drag.
			Vector2 delta = new Vector2(float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
			PutFinger(go);
			UICamera.Press(go, true);
			Input.SetMousePosition(Input.mousePosition + (Vector3)delta);
			UICamera.Drag(go, delta);
			UICamera.EndDrag(go);
			UICamera.Press(go, false);
			return "";
		case "type":
			// The object is the longest start of the rest that names an input; the text follows it.
			for (int end = rest.Length; end > 0; end = rest.LastIndexOf(' ', end - 1))
			{
				go = Find(rest.Substring(0, end));
				List<UIInput> inputs = go != null ? GameObject.HeldComponents<UIInput>(go) : new List<UIInput>();
				if (inputs.Count > 0)
				{
					inputs[0].value = end < rest.Length ? rest.Substring(end + 1) : "";
					return "";
				}
			}
			return "no active input " + rest;
		case "show":
			return Show();
		case "wait":
			Engine.RunRealtime(float.Parse(rest, CultureInfo.InvariantCulture));
			return "";
		}
		return "click <object> | type <object> <text> | drag <object> <dx> <dy> | press <object> | release <object> | show | wait <seconds>";
	}

	/// <summary>
	/// The active object whose path (as show prints it, or without ordinals) is the given one, or ends with it, or
	/// whose name it is; of several, the first.
	/// </summary>
	public static GameObject Find(string nameOrPath)
	{
		Paths paths = new Paths();
		GameObject byName = null;
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			string shown = paths.Of(go), path = PathOf(go);
			if (shown == nameOrPath || shown.EndsWith("/" + nameOrPath) || path == nameOrPath || path.EndsWith("/" + nameOrPath))
				return go;
			if (byName == null && go.name == nameOrPath)
				byName = go;
		}
		return byName;
	}

	/// <summary>
	/// Each active object that has labels or takes a touch: a column of marks ('*' clickable, 'D' takes a drag,
	/// 'P' takes a press), its path, its labels' text.
	/// </summary>
	public static string Show()
	{
		Paths paths = new Paths();
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			StringBuilder labels = new StringBuilder();
			foreach (UILabel label in GameObject.HeldComponents<UILabel>(go))
				labels.Append(" \"").Append(label.text).Append('"');
			bool catches = Catches(go);
			bool clickable = catches && IsClickable(go);
			bool drag = catches && Takes(go, new[] { "OnDrag", "OnDragStart", "OnDragEnd" }, new[] { "onDrag", "onDragStart", "onDragEnd" });
			bool press = catches && Takes(go, new[] { "OnPress" }, new[] { "onPress", "onPressed", "onRelease" });
			if (clickable || drag || press || labels.Length > 0)
				sb.Append(clickable ? '*' : ' ').Append(drag ? 'D' : ' ').Append(press ? 'P' : ' ').Append(' ').Append(paths.Of(go)).Append(labels).Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>
	/// What a finger on the object touches: an open popup (PopupWnd) covers the screen with its mask, so a touch on
	/// anything outside it lands on the mask, but for the lesson's window (TutorialWnd), which stands above it and
	/// works its buttons.
	/// </summary>
	static GameObject Reach(GameObject go)
	{
		GameObject popup = null, mask = null;
		foreach (GameObject wnd in Engine.SceneObjects())
			foreach (MonoBehaviour mb in GameObject.HeldComponents<MonoBehaviour>(wnd))
				if (mb.GetType().Name == "PopupWnd" && wnd.activeInHierarchy)
				{
					popup = wnd;
					mask = mb.GetType().GetField("m_Mask").GetValue(mb) as GameObject;
				}
		if (go == null || mask == null || !mask.activeInHierarchy)
			return go;
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.gameObject == popup || GameObject.HeldComponents<MonoBehaviour>(t.gameObject).Exists(mb => mb.GetType().Name == "TutorialWnd"))
				return go;
		return mask;
	}

	/// <summary>The finger goes down on the object: the pointer stands at the object's place on the screen.</summary>
	static void PutFinger(GameObject go)
	{
		Camera cam = UICamera.mainCamera;
		if (cam != null)
			Input.SetMousePosition(cam.WorldToScreenPoint(go.transform.position));
	}

	/// <summary>
	/// Whether a touch on the object is caught, as UICamera's raycast would catch it: not where the colliders it holds
	/// are all switched off (one that holds none, as a stand-in's object may, catches it).
	/// </summary>
	static bool Catches(GameObject go)
	{
		List<Collider> colliders = GameObject.HeldComponents<Collider>(go);
		return colliders.Count == 0 || colliders.Exists(c => c.enabled);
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

	/// <summary>
	/// Whether a behaviour of the object has one of the messages' methods (as SendMessage calls them) and, where it hands them on to delegate
	/// fields of those names (UIEventListener.onDrag, UIEventDispatcher.onPressed, UIEventTrigger.onPress...), one is set.
	/// </summary>
	static bool Takes(GameObject go, string[] messages, string[] delegates)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (MonoBehaviour mb in GameObject.HeldComponents<MonoBehaviour>(go))
		{
			Type type = mb.GetType();
			if (Array.FindIndex(type.GetMethods(flags), m => Array.IndexOf(messages, m.Name) >= 0 && m.GetParameters().Length <= 1) < 0)
				continue;
			bool handsOn = false, set = false;
			foreach (string name in delegates)
			{
				FieldInfo field = type.GetField(name, flags);
				if (field == null)
					continue;
				handsOn = true;
				object value = field.GetValue(mb);
				set |= value != null && !(value is ICollection && ((ICollection)value).Count == 0);
			}
			if (!handsOn || set)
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

	/// <summary>The paths as show prints them: a name shared by several active siblings (or scene roots) gets #k, 1-based.</summary>
	class Paths
	{
		readonly Dictionary<GameObject, string> m_Paths = new Dictionary<GameObject, string>();

		public string Of(GameObject go)
		{
			string path;
			if (m_Paths.TryGetValue(go, out path))
				return path;
			Transform parent = go.transform.parent;
			List<GameObject> siblings = new List<GameObject>();
			if (parent == null)
			{
				foreach (GameObject root in Engine.SceneObjects())
					if (root.transform.parent == null && root.activeInHierarchy)
						siblings.Add(root);
			}
			else
			{
				for (int i = 0; i < parent.childCount; i++)
					if (parent.GetChild(i).gameObject.activeInHierarchy)
						siblings.Add(parent.GetChild(i).gameObject);
			}
			string prefix = parent == null ? "" : Of(parent.gameObject) + "/";
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (GameObject sibling in siblings)
				counts[sibling.name] = counts.ContainsKey(sibling.name) ? counts[sibling.name] + 1 : 1;
			Dictionary<string, int> seen = new Dictionary<string, int>();
			foreach (GameObject sibling in siblings)
			{
				seen[sibling.name] = seen.ContainsKey(sibling.name) ? seen[sibling.name] + 1 : 1;
				m_Paths[sibling] = prefix + sibling.name + (counts[sibling.name] > 1 ? "#" + seen[sibling.name] : "");
			}
			return m_Paths[go];
		}
	}
}
