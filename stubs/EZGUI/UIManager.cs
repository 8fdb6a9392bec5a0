// Stands in for EZ GUI's UIManager (the scene's input manager, a singleton component) and EZCameraSettings.
// Host side: Tap(control) is a player's tap on a control; it reaches the control only while input is
// unlocked, the control is live, active, shown and enabled, and some UI camera's mask holds its layer.
using System;
using UnityEngine;

[Serializable]
public class EZCameraSettings
{
	public Camera camera;
	public int mask = -1;			// layer bit mask, as 1 << layer
	public float rayDepth = float.PositiveInfinity;
}

public class UIManager : MonoBehaviour
{
	public EZCameraSettings[] uiCameras = new EZCameraSettings[0];

	static UIManager s_Instance;
	int m_LockCount;	// LockInput / UnlockInput are counted; input flows at zero

	// the live one; a scene without one gets one, as EZ GUI's singleton does
	public static UIManager instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = FindObjectOfType<UIManager>();
			if (s_Instance == null)
				s_Instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_Instance;
		}
	}

	public static bool Exists()
	{
		return s_Instance != null || FindObjectOfType<UIManager>() != null;
	}

	void Awake()
	{
		if (s_Instance == null)
			s_Instance = this;
	}

	public void AddCamera(Camera cam, int mask)
	{
		AddCamera(cam, mask, float.PositiveInfinity, uiCameras.Length);
	}

	// inserted at index (clamped)
	public void AddCamera(Camera cam, int mask, float depth, int index)
	{
		EZCameraSettings[] n = new EZCameraSettings[uiCameras.Length + 1];
		index = Mathf.Clamp(index, 0, uiCameras.Length);
		Array.Copy(uiCameras, 0, n, 0, index);
		Array.Copy(uiCameras, index, n, index + 1, uiCameras.Length - index);
		n[index] = new EZCameraSettings { camera = cam, mask = mask, rayDepth = depth };
		uiCameras = n;
	}

	public void RemoveCamera(int index)
	{
		if (index < 0 || index >= uiCameras.Length)
			return;
		EZCameraSettings[] n = new EZCameraSettings[uiCameras.Length - 1];
		Array.Copy(uiCameras, 0, n, 0, index);
		Array.Copy(uiCameras, index + 1, n, index, n.Length - index);
		uiCameras = n;
	}

	public void LockInput()
	{
		m_LockCount++;
	}

	public void UnlockInput()
	{
		if (m_LockCount > 0)
			m_LockCount--;
	}

	public bool inputLocked { get { return m_LockCount > 0; } }

	// Host side: a player's tap on control; true when it reached the control
	public bool Tap(IUIObject control)
	{
		AutoSpriteControlBase c = control as AutoSpriteControlBase;
		if (m_LockCount > 0 || c == null || !c.gameObject.live || !c.gameObject.activeInHierarchy || c.IsHidden() || c.IsDisabled)
			return false;
		int bit = 1 << c.gameObject.layer;
		foreach (EZCameraSettings s in uiCameras)
		{
			if (s != null && s.camera != null && (s.mask & bit) != 0)
			{
				c.HandleTap();
				return true;
			}
		}
		return false;
	}
}
