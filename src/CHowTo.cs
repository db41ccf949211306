using UnityEngine;

/// <summary>
/// On the how-to object: CGolfGui.clickOKButton sends HowToPanel here until the how-to screen has
/// been shown once in this game.
/// </summary>
public class CHowTo : MonoBehaviour
{
	public UIPanelManager menuSystem;
	
	public void HowToPanel()
	{
		menuSystem.BringIn("HowToPanel");
		PlayerPrefs.SetString("HowToShown", "true");
	}
}
