// Stands in for EZ GUI's UIStateToggleBtn: named states; a tap moves to the next state (wrapping).
using UnityEngine;

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = { "On", "Off" };
	[SerializeField] int m_State;

	public string StateName { get { return states[m_State]; } }

	public void SetToggleState(string stateName)
	{
		int i = System.Array.IndexOf(states, stateName);
		if (i < 0)
			Debug.LogError("UIStateToggleBtn " + name + " has no state " + stateName);
		else
			m_State = i;
	}

	protected override void Tapped()
	{
		m_State = (m_State + 1) % states.Length;
	}
}
