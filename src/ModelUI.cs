/*
 * Gives modal screens exclusive input. LockInput locks all Touchables, caches UIManager's current
 * cameras except this screen's own, and leaves uiCamera as the only UI camera. UnlockInput
 * restores the cached cameras that still exist and clears the cache. Calls are meant to come in
 * lock/unlock pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelUI : MonoBehaviour {

	public Camera uiCamera;
	private List<EZCameraSettings> m_UICameraCache = new List<EZCameraSettings>();
	
	public void LockInput()
	{
		Touchable.LockAll();
		if (UIManager.Exists())
		{
			CacheCamera();
			// Emptying the camera array first leaves uiCamera as the only camera receiving UI
			// input.
			UIManager.instance.uiCameras = new EZCameraSettings[0];
			UIManager.instance.AddCamera(uiCamera, 1 << this.gameObject.layer, System.Single.PositiveInfinity, 0);
		}
	}
	
	public void UnlockInput()
	{
		Touchable.UnlockAll();
		if (UIManager.Exists())
		{
			// The list now holds only uiCamera, which CacheCamera filters out, so this adds only
			// cameras registered while locked.
			CacheCamera();
			UIManager.instance.uiCameras = new EZCameraSettings[0];
			foreach (EZCameraSettings camera in m_UICameraCache)
			{
				if (camera.camera != null)
				{
					UIManager.instance.AddCamera(camera.camera, camera.mask, camera.rayDepth, 0);
				}
			}
			m_UICameraCache.Clear();
		}
	}

	private void CacheCamera()
	{
		m_UICameraCache.AddRange(new List<EZCameraSettings>(UIManager.instance.uiCameras));
		// uiCamera is removed from the cache so unlocking doesn't register it again.
		m_UICameraCache.RemoveAll(delegate(EZCameraSettings i) {
			return i.camera == uiCamera;
		});
	}
}
