using UnityEngine;

/// <summary>
/// Two-button form of NotEnoughMsgBox: the icon (a toggle state named iconType) and the amount.
/// </summary>
public class NotEnoughMsgBox2 : CommonMsgBox2
{
	public string iconType;
	public int count;
	public UIStateToggleBtn icon;
	public SpriteText countLabel;

	// GlobalUI sets iconType and count right after Instantiate, before Start.
	void Start()
	{
		icon.SetToggleState(iconType);
		countLabel.Text = count.ToString();
	}
}
