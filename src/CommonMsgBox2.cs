using UnityEngine;

/// <summary>
/// Modal message box with two buttons and an optional close button. A tap answers the callback
/// (1 or 2 for the buttons, 0 for close) and the box destroys itself.
/// </summary>
public class CommonMsgBox2 : ModelUI
{
	public LocalLabel messageLabel;
	public UIButton button1;
	public LocalLabel button1Label;
	public UIButton button2;
	public LocalLabel button2Label;
	public UIButton closeButton;

	private MessageBoxCallback2 m_Callback;
	private bool m_Closed = false;

	protected virtual void Awake()
	{
		button1.SetValueChangedDelegate(OnTapButton1);
		button2.SetValueChangedDelegate(OnTapButton2);
		if (closeButton != null)
		{
			closeButton.SetValueChangedDelegate(OnTapClose);
		}
	}

	protected virtual void OnEnable()
	{
		LockInput();
	}

	protected virtual void OnDisable()
	{
		UnlockInput();
	}

	public void Show(string msg, string btn1Text, string btn2Text, MessageBoxCallback2 cb)
	{
		messageLabel.SetKey(msg);
		button1Label.SetKey(btn1Text);
		button2Label.SetKey(btn2Text);
		m_Callback = cb;
	}

	private void OnTapButton1(IUIObject uo)
	{
		Close(1);
	}

	private void OnTapButton2(IUIObject uo)
	{
		Close(2);
	}

	private void OnTapClose(IUIObject uo)
	{
		Close(0);
	}

	// Answers once: a second tap in the same frame, before the destroy, is ignored.
	private void Close(int button)
	{
		if (m_Closed)
		{
			return;
		}
		m_Closed = true;
		Destroy(gameObject);
		if (m_Callback != null)
		{
			m_Callback(button);
		}
	}
}
