/*
 * Runs a simple message dialog that Start hides and Show displays with a message. Visibility is
 * switched by hiding every SpriteText and UIButton under this object, so the background and all
 * buttons appear and disappear together. Both the close and OK buttons just hide it again.
 */
using UnityEngine;

public class WWDialog : MonoBehaviour {

	public SpriteText messageLabel;
	public UIButton okButton;
	public UIButton facebookButton;
	public UIButton twitterButton;
	public UIButton weiboButton;
	public UIButton closeButton;
	public UIButton background;
	
	public enum Mode
	{
		OK,
		SHARE
	}

	private string m_Message;
	
	// Use this for initialization
	void Start () {
		closeButton.SetValueChangedDelegate(OnTapClose);
		okButton.SetValueChangedDelegate(OnTapOk);
		facebookButton.SetValueChangedDelegate(OnTapFacebook);
		twitterButton.SetValueChangedDelegate(OnTapTwitter);
		weiboButton.SetValueChangedDelegate(OnTapWeibo);
		
		SetVisible(false);
	}
	
	/// <summary>
	/// If this runs before Start, Start's SetVisible(false) hides the dialog again.
	/// </summary>
	public void Show(string message)
	{
		m_Message = message;
		messageLabel.Text = m_Message;
		SetVisible(true);
	}
	
	private void OnTapClose(IUIObject uo)
	{
		SetVisible(false);
	}
	
	private void OnTapOk(IUIObject uo)
	{
		SetVisible(false);
	}
	
	private void OnTapFacebook(IUIObject uo)
	{
	}
	
	private void OnTapTwitter(IUIObject uo)
	{
	}
	
	private void OnTapWeibo(IUIObject uo)
	{
	}
	
	private void SetVisible(bool visible)
	{
		// Includes this object itself but, by default, skips inactive children.
		SpriteText[] texts = GetComponentsInChildren<SpriteText>();
		foreach (SpriteText text in texts)
		{
			text.Hide(!visible);
		}
		
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		foreach (UIButton button in buttons)
		{
			button.Hide(!visible);
		}
	}
}
