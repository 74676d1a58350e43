// Replacement for the NGUI user-interface library: widgets, buttons, inputs, saved options, panels,
// cameras, tweens, grids and helpers, with the members the game's scripts use. Nothing is drawn:
// each keeps the state the scripts set and read. A click is the message OnClick (and
// OnPress(bool)) sent to the clicked object, as NGUI sends it.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;

	/// <summary>The widget's box in its own space, placed by its pivot.</summary>
	public Bounds CalculateBounds()
	{
		int column = (int)pivot % 3, row = (int)pivot / 3;
		Vector3 center = new Vector3((1 - column) * width * 0.5f, (row - 1) * height * 0.5f, 0f);
		return new Bounds(center, new Vector3(width, height, 0f));
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UI2DSprite : UIWidget
{
}

public class UIProgressBar : MonoBehaviour
{
	float current = 1f;

	/// <summary>From 0 to 1; other values are clamped.</summary>
	public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

/// <summary>
/// Keeps its object's option in the saved settings under keyName: a toggle as 1 or 0, a progress
/// or scroll bar as its value, otherwise the name of the first checked toggle among its children.
/// Turned on, it restores the saved value; turned off, it saves the option.
/// </summary>
public class UISavedOption : MonoBehaviour
{
	public string keyName;

	void OnEnable()
	{
		if (!PlayerPrefs.HasKey(keyName)) return;
		UIToggle toggle = GetComponent<UIToggle>();
		UIProgressBar bar = GetComponent<UIProgressBar>();
		if (toggle != null) toggle.value = PlayerPrefs.GetInt(keyName) == 1;
		else if (bar != null) bar.value = PlayerPrefs.GetFloat(keyName);
		else
			foreach (UIToggle child in GetComponentsInChildren<UIToggle>(true))
				child.value = child.name == PlayerPrefs.GetString(keyName);
	}

	void OnDisable()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		UIProgressBar bar = GetComponent<UIProgressBar>();
		if (toggle != null) PlayerPrefs.SetInt(keyName, toggle.value ? 1 : 0);
		else if (bar != null) PlayerPrefs.SetFloat(keyName, bar.value);
		else
		{
			UIToggle selected = System.Array.Find(GetComponentsInChildren<UIToggle>(true), t => t.value);
			if (selected == null) return;
			PlayerPrefs.SetString(keyName, selected.name);
		}
		PlayerPrefs.Save();
	}
}

public class UIButton : MonoBehaviour
{
	public string normalSprite = string.Empty;
	public bool isEnabled = true;
}

public class UIInput : MonoBehaviour
{
	string current = string.Empty;

	/// <summary>Called when the text changes, and on Submit.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public string value
	{
		get { return current; }
		set
		{
			value = value ?? string.Empty;
			if (value == current) return;
			current = value;
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Confirms the text, as the Enter key does.</summary>
	public void Submit() { EventDelegate.Execute(onSubmit); }
}

public class UIPanel : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
}

public class UITable : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
	/// <summary>The first UI camera whose camera shows that layer, or null.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		foreach (UICamera ui in Object.FindObjectsOfType<UICamera>())
		{
			Camera cam = ui.GetComponent<Camera>();
			if (cam != null && (cam.cullingMask & (1 << layer)) != 0) return ui;
		}
		return null;
	}
}
