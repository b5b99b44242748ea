// Stand-in for NGUI: EventDelegate, UIEventListener, UIEventTrigger and UICamera (input delivery), written from this game's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A call to run later: a delegate, or a method of a MonoBehaviour named by a string.</summary>
public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;

	public bool oneShot = false;

	public EventDelegate() { }

	public EventDelegate(Callback call) { Set(call); }

	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } }

	public string methodName { get { return mMethodName; } }

	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	public void Set(Callback call)
	{
		mCallback = call;
		mTarget = null;
		mMethodName = null;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>Runs the call; false when there is nothing to run.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
			return false;
		MethodInfo m = UICamera.FindMethod(mTarget.GetType(), mMethodName);
		if (m == null)
			return false;
		m.Invoke(mTarget, null);
		return true;
	}

	public override bool Equals(object obj)
	{
		var other = obj as EventDelegate;
		if (other == null)
			return false;
		if (mCallback != null || other.mCallback != null)
			return Equals(mCallback, other.mCallback);
		return mTarget == other.mTarget && mMethodName == other.mMethodName;
	}

	public override int GetHashCode()
	{
		return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode();
	}

	/// <summary>Runs every delegate of the list; one-shot ones are removed after they ran.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null)
				continue;
			del.Execute();
			if (del.oneShot)
				list.Remove(del);
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		var del = new EventDelegate(callback);
		del.oneShot = oneShot;
		Add(list, del);
		return del;
	}

	/// <summary>Adds the delegate unless an equal one is already in the list.</summary>
	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null || list.Contains(ev))
			return;
		list.Add(ev);
	}

	/// <summary>Replaces the whole list with the one callback.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list != null && list.Remove(new EventDelegate(callback));
	}
}

/// <summary>
/// Per-object input callbacks. UICamera.Notify delivers OnClick, OnPress, OnDrag... to every
/// MonoBehaviour of the object, this one included, which hands them to its delegates.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public object parameter;

	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public VoidDelegate onDragEnd;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }

	/// <summary>The listener of the object, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	/// <summary>The listener of the component's object.</summary>
	public static UIEventListener Get(Component comp)
	{
		return Get(comp.gameObject);
	}
}

/// <summary>Runs EventDelegate lists on input, while it is enabled.</summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled)
			EventDelegate.Execute(onClick);
	}

	void OnPress(bool pressed)
	{
		if (enabled)
			EventDelegate.Execute(pressed ? onPress : onRelease);
	}
}

/// <summary>
/// The UI camera and the input delivery. A touch layer calls Press / Release / Click / Drag / EndDrag (or
/// Notify directly) with the object that was hit; the messages go to every MonoBehaviour of that
/// object whose method has that name (OnClick(), OnPress(bool), OnDrag(Vector2), ...), as a
/// SendMessage would, and so to its UIEventListener delegates.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>State of the touch being delivered.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public bool dragStarted;
	}

	public static List<UICamera> list = new List<UICamera>();

	/// <summary>The touch being delivered (also kept after delivery).</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>The object last pressed or clicked.</summary>
	public static GameObject hoveredObject;

	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
			{
				mCam = GetComponent<Camera>();
				if (mCam == null)
					mCam = gameObject.AddComponent<Camera>();
			}
			return mCam;
		}
	}

	/// <summary>The camera of the first UI camera that is alive.</summary>
	public static Camera mainCamera
	{
		get
		{
			list.RemoveAll(c => c == null);
			return list.Count > 0 ? list[0].cachedCamera : null;
		}
	}

	void Awake()
	{
		if (!list.Contains(this))
			list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	/// <summary>
	/// Delivers one message to the object through SendMessage: each of its MonoBehaviours gets
	/// funcName called, with obj as the argument (OnPress(bool), OnDrag(Vector2)) or none
	/// (OnClick()). Inactive or null objects get nothing.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
			return;
		currentTouch.current = go;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A press and release on the object, then the click.</summary>
	public static void Click(GameObject go)
	{
		Press(go, true);
		Release(go);
	}

	/// <summary>The release of a press on the object, then the click (a release that ends no drag clicks).</summary>
	public static void Release(GameObject go)
	{
		Press(go, false);
		currentTouch.pressed = go;
		Notify(go, "OnClick", null);
		currentTouch.pressed = null;
	}

	/// <summary>Press (true) or release (false) on the object.</summary>
	public static void Press(GameObject go, bool pressed)
	{
		hoveredObject = go;
		currentTouch.pressed = pressed ? go : null;
		if (pressed)
		{
			currentTouch.totalDelta = Vector2.zero;
			currentTouch.dragStarted = false;
		}
		Notify(go, "OnPress", pressed);
	}

	/// <summary>
	/// A drag step of delta pixels on the object; the first step of a drag also sends OnDragStart.
	/// </summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		if (!currentTouch.dragStarted || currentTouch.dragged != go)
		{
			currentTouch.dragStarted = true;
			currentTouch.dragged = go;
			Notify(go, "OnDragStart", null);
		}
		currentTouch.delta = delta;
		currentTouch.totalDelta = new Vector2(currentTouch.totalDelta.x + delta.x, currentTouch.totalDelta.y + delta.y);
		Notify(go, "OnDrag", delta);
	}

	/// <summary>Ends the drag on the object (OnDragEnd).</summary>
	public static void EndDrag(GameObject go)
	{
		currentTouch.dragStarted = false;
		currentTouch.dragged = null;
		Notify(go, "OnDragEnd", null);
	}

	/// <summary>The parameterless instance method of that name on the type or its bases.</summary>
	public static MethodInfo FindMethod(Type type, string name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
			if (m != null)
				return m;
		}
		return null;
	}
}
