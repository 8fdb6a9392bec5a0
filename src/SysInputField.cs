/*
 * A tappable text field backed by the on-screen keyboard. A tap opens the keyboard once. A
 * coroutine then copies the keyboard's text into text and the label every 0.2 seconds until the
 * keyboard closes, then clears the created flag so the next tap reopens it.
 */
using UnityEngine;
using System.Collections;

public class SysInputField: MonoBehaviour 
{
	public UIButton tapButton;
	public TextMesh textLabel;
	
	TouchScreenKeyboard m_Keyboard;
	bool m_Created = false;
	string m_Text = string.Empty;

	public string text
	{
		get 
		{
			return m_Text;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		tapButton.SetInputDelegate(new EZInputDelegate(OnTapMe));

		textLabel.text = m_Text;
	}
	
	void OnTapMe(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			if (!m_Created)
				CreateControl();
			break;
		}
	}

	void CreateControl()
	{
		// Stopping the coroutine by name first keeps only one polling coroutine running.
		StopCoroutine("KeyboardInputHook");
		m_Created = true;
		m_Keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, false, false, false, false);
		StartCoroutine("KeyboardInputHook");
	}

	public void DestroyControl()
	{
		m_Created = false;
		if (m_Keyboard != null)
			m_Keyboard.active = false;
	}

	IEnumerator KeyboardInputHook()
	{
		while( m_Keyboard.active )
		{
			m_Text = m_Keyboard.text;
			textLabel.text = m_Text;
			yield return new WaitForSeconds(0.2f);
		}
		DestroyControl();
	}
}
