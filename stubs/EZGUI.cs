// Stand-in for the EZ GUI plug-in (a Unity UI package that can't be had here): panel managers that
// bring in and dismiss panels, and sprite texts and buttons whose text a player reads; each change
// is written to the trace. A tapped button's call is the example's `tap` command.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION { Auto }

	string shown;

	public void BringIn(string panelName)
	{
		if (shown == panelName)
			return;
		shown = panelName;
		Engine.trace("[" + name + "] panel " + panelName + " brought in");
	}

	public void Dismiss(MENU_DIRECTION direction)
	{
		if (shown == null)
			return;
		Engine.trace("[" + name + "] panel " + shown + " dismissed");
		shown = null;
	}
}

/// <summary>
/// The text a frame ends with is written when it differs from the one written before.
/// </summary>
public class SpriteText : MonoBehaviour
{
	string shown = string.Empty;

	public string Text { get; set; } = string.Empty;

	void LateUpdate()
	{
		if (Text == shown)
			return;
		shown = Text;
		Engine.trace("[" + name + "] text: " + Text);
	}
}

/// <summary>
/// Only its label is used here, which it shows as a sprite text does.
/// </summary>
public class UIButton : SpriteText
{
}
