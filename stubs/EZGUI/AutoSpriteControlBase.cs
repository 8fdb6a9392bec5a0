// Stands in for EZ GUI's control base (AutoSpriteControlBase): hiding, delegates, the inspector's
// method wiring, and the tap a reached control handles (UIManager.Tap decides if it is reached).
using UnityEngine;

public abstract class AutoSpriteControlBase : MonoBehaviour, IUIObject
{
	// the inspector's wiring: this method of this script is invoked on a tap
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	[SerializeField] bool m_Hidden;
	EZInputDelegate m_InputDelegate;
	EZValueChangedDelegate m_ChangedDelegate;

	public object Data { get; set; }

	public bool IsHidden()
	{
		return m_Hidden;
	}

	public void Hide(bool tf)
	{
		m_Hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
			r.enabled = !tf;
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		m_InputDelegate = del;
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_ChangedDelegate = del;
	}

	internal virtual bool IsDisabled { get { return false; } }

	// the control's own reaction to a tap (radio on, next toggle state)
	protected virtual void Tapped()
	{
	}

	internal void HandleTap()
	{
		POINTER_INFO ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = this };
		if (m_InputDelegate != null)
			m_InputDelegate(ref ptr);
		Tapped();
		if (m_ChangedDelegate != null)
			m_ChangedDelegate(this);
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			Loop.Invoke(scriptWithMethodToInvoke, methodToInvoke, null);
	}
}
