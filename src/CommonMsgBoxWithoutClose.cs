using UnityEngine;

/// <summary>
/// Message box with only an ok button. Unless destroyWhenClose is set it stays open after the
/// tap, so the player cannot dismiss it (the need-update prompt).
/// </summary>
public class CommonMsgBoxWithoutClose : CommonMsgBox
{
	public bool destroyWhenClose = false;

	protected override void Close(bool ok)
	{
		if (destroyWhenClose)
		{
			base.Close(ok);
		}
		else if (m_Callback != null)
		{
			m_Callback(ok);
		}
	}
}
