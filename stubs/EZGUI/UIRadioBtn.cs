// Stands in for EZ GUI's UIRadioBtn: a tap sets it on and the others of its group (same radioGroup, same parent) off.
using UnityEngine;

public class UIRadioBtn : AutoSpriteControlBase
{
	public int radioGroup;
	[SerializeField] bool m_Value;

	public bool Value
	{
		get { return m_Value; }
		set
		{
			m_Value = value;
			if (!value || transform.parent == null)
				return;
			foreach (UIRadioBtn b in transform.parent.GetComponentsInChildren<UIRadioBtn>(true))
				if (b != this && b.radioGroup == radioGroup && b.transform.parent == transform.parent)
					b.m_Value = false;
		}
	}

	protected override void Tapped()
	{
		Value = true;
	}
}
