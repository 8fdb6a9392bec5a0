// Stands in for EZ GUI's input types: IUIObject, POINTER_INFO and the control delegates.
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
	object Data { get; set; }
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, TAP }

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);
