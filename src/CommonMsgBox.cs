using UnityEngine;

/// <summary>
/// Modal message box: a localized message, an ok button and an optional close button. A tap
/// answers the callback (true for ok, false for close) and the box destroys itself.
/// </summary>
public class CommonMsgBox : ModelUI
{
	public LocalLabel messageLabel;
	public UIButton okButton;
	public LocalLabel okLabel;
	public UIButton closeButton;

	protected MessageBoxCallback m_Callback;
	private bool m_Closed = false;

	/// <summary>
	/// Buttons are wired on creation, so a box that never gets Show (the help box) still closes.
	/// </summary>
	protected virtual void Awake()
	{
		okButton.SetValueChangedDelegate(OnTapOk);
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

	public void Show(string msg, string okText, MessageBoxCallback cb)
	{
		messageLabel.SetKey(msg);
		okLabel.SetKey(okText);
		m_Callback = cb;
	}

	private void OnTapOk(IUIObject uo)
	{
		Close(true);
	}

	private void OnTapClose(IUIObject uo)
	{
		Close(false);
	}

	/// <summary>
	/// Answers once: a second tap in the same frame, before the destroy, is ignored.
	/// </summary>
	protected virtual void Close(bool ok)
	{
		if (m_Closed)
		{
			return;
		}
		m_Closed = true;
		Destroy(gameObject);
		if (m_Callback != null)
		{
			m_Callback(ok);
		}
	}
}
