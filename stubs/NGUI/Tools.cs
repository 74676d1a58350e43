// Replacement for the NGUI user-interface library: tweens, grids, event delegates and NGUITools,
// with the members the game's scripts use.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Plays from 0 to 1 (forward) or back over its duration while enabled, then fires onFinished.</summary>
public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float tweenFactor;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool forward = true;

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction.</summary>
	public void ResetToBeginning() { tweenFactor = forward ? 0f : 1f; }

	void Update()
	{
		tweenFactor = Mathf.Clamp01(tweenFactor + (forward ? 1f : -1f) * (duration > 0f ? Time.deltaTime / duration : 1f));
		if (tweenFactor == (forward ? 1f : 0f))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

/// <summary>Places its active children in a row or a column, cell by cell.</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>Lays the active children out from the pivot: a right pivot ends the row at the grid, a left one starts it there.</summary>
	public void Reposition()
	{
		List<Transform> items = new List<Transform>();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) items.Add(child);
		int column = (int)pivot % 3, row = (int)pivot / 3;
		float spanX = arrangement == Arrangement.Horizontal ? (items.Count - 1) * cellWidth : 0f;
		float spanY = arrangement == Arrangement.Vertical ? (items.Count - 1) * cellHeight : 0f;
		Vector3 origin = new Vector3(-spanX * column * 0.5f, spanY * row * 0.5f, 0f);
		for (int i = 0; i < items.Count; i++)
		{
			Vector3 step = arrangement == Arrangement.Horizontal ? new Vector3(i * cellWidth, 0f, 0f) : new Vector3(0f, -i * cellHeight, 0f);
			items[i].localPosition = origin + step;
		}
	}
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	/// <summary>Adds the callback to the list unless it is there already.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
			if (d.callback == callback) return d;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.callback();
	}
}

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, on the parent's layer, at its origin with unit scale.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	/// <summary>Takes a GameObject out of its parent at once, and destroys it at the end of the frame.</summary>
	public static void Destroy(Object obj)
	{
		if (!obj) return;
		if (obj is GameObject) ((GameObject)obj).transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj) Object.DestroyImmediate(obj);
	}

	/// <summary>The first enabled camera that shows that layer, or null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if (cam.enabled && (cam.cullingMask & (1 << layer)) != 0) return cam;
		return null;
	}
}
