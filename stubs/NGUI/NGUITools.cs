// Stand-in for NGUI: NGUITools and NGUIMath helpers, written from this game's callers.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	static GameObject mSoundHost;

	/// <summary>
	/// Plays a clip once on a new AudioSource and returns it; the source removes itself when the
	/// clip is over (or earlier, when the caller destroys it).
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		return PlaySound(clip, volume, 1f);
	}

	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume <= 0.01f)
			return null;
		if (mSoundHost == null)
			mSoundHost = new GameObject("NGUI Sound");
		AudioSource source = mSoundHost.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		Object.Destroy(source, clip.length + 0.1f);
		return source;
	}

	/// <summary>Plays the source's clip over and over.</summary>
	public static void PlaySoundLoop(AudioSource source)
	{
		if (source == null || source.clip == null)
			return;
		source.loop = true;
		source.Play();
	}

	/// <summary>Sets the layer of the object and of everything under it.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	/// <summary>Detaches and destroys every child of the transform.</summary>
	public static void DestroyChildren(this Transform t)
	{
		var children = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
			children.Add(t.GetChild(i));
		foreach (Transform child in children)
		{
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>A new empty child object at the parent's origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		var go = new GameObject("GameObject");
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>A copy of the prefab as a child of the parent, at the parent's origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}

/// <summary>Position and size helpers for the layout classes (rotation is not taken into account).</summary>
public static class NGUIMath
{
	/// <summary>The position of the child in the local space of root (an ancestor of it).</summary>
	public static Vector3 PositionIn(Transform child, Transform root)
	{
		Vector3 v = child.localPosition;
		for (Transform p = child.parent; p != null && p != root; p = p.parent)
			v = Vector3.Scale(v, p.localScale) + p.localPosition;
		return v;
	}

	/// <summary>The size of the largest widget at or under the transform.</summary>
	public static Vector2 CalculateSize(Transform t)
	{
		float w = 0f, h = 0f;
		foreach (UIWidget widget in t.GetComponentsInChildren<UIWidget>())
		{
			if (widget.width > w) w = widget.width;
			if (widget.height > h) h = widget.height;
		}
		return new Vector2(w, h);
	}
}
