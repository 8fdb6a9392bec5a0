// Stands in for EZ GUI's UIButton: a control with a state, DISABLED ignoring taps.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, DISABLED }

	[SerializeField] CONTROL_STATE m_State = CONTROL_STATE.NORMAL;

	public void SetControlState(CONTROL_STATE s)
	{
		m_State = s;
	}

	internal override bool IsDisabled { get { return m_State == CONTROL_STATE.DISABLED; } }
}
