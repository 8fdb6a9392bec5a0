/*
 * Shows incoming friend requests as a modal list. Start registers this screen's camera with
 * UIManager and adds one row for each entry in the static requestList. On accept, rows whose
 * toggle is in the Selected state go to the confirmed list and all others go to the declined list.
 * A coroutine then sends the adds and the removes one after the other, and each result callback
 * sets its done flag. Once both flags are set, the camera is removed, this object is destroyed and
 * the friends list is refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WWData;
using WWDataSerializer;

public class FriendsRequestUI : MonoBehaviour {

	public Camera uiCamera;
	public UIButton acceptButton;
	public UIScrollList friendsList;
	public GameObject emptyRow;
	public static FriendInfo[] requestList;
	
	private List<FriendsRequestRowUI> m_Rows = new List<FriendsRequestRowUI>();
	private List<string> m_ConfirmedList = new List<string>();
	private List<string> m_DeclinedList = new List<string>();
	private bool m_FriAddDone = false;
	private bool m_FriRmvDone = false;

	// Use this for initialization
	void Start ()
	{	
		// Mask limited to this object's layer, inserted at index 0, which TryCloseMe later removes
		// with RemoveCamera(0).
		UIManager.instance.AddCamera(uiCamera, 1 << this.gameObject.layer, System.Single.PositiveInfinity, 0);
		acceptButton.SetValueChangedDelegate(OnAccept);	
		if (requestList != null)
		{
			foreach (FriendInfo info in requestList)
			{
				Add(info);
			}
		}
	}
	
	private void Add(FriendInfo info)
	{
		GameObject row = Instantiate(emptyRow) as GameObject;
        FriendsRequestRowUI uiRow = row.GetComponent<FriendsRequestRowUI>();
		m_Rows.Add(uiRow);
		friendsList.AddItem(row);
		
		// Set after AddItem but before the row's Start runs, which is when the row reads it.
		uiRow.info = info;
	}

	private void OnAccept(IUIObject uo)
	{
		m_ConfirmedList.Clear();
		m_DeclinedList.Clear();
		foreach (FriendsRequestRowUI row in m_Rows)
		{
			// A row counts as accepted only when its toggle state is named exactly "Selected"; any
			// other state declines it.
			if (row.selectedButton.StateName == "Selected")
			{
				m_ConfirmedList.Add(row.info.magicCode);
			}
			else
			{
				m_DeclinedList.Add(row.info.magicCode);
			}
		}
		StartCoroutine(PostToServer());
		// Cleared immediately, without waiting for the server results.
		requestList = null;
	}

	IEnumerator PostToServer()
	{
		PlayerManager pm = GO.Get<PlayerManager>();
		if (m_ConfirmedList.Count > 0)
		{
			yield return PlayerNetwork.FriendAdd(pm.localPlayer.magicCode, m_ConfirmedList.ToArray(), FriendAddResult);
		}
		else
		{
			// An empty list still calls the callback directly so its done flag gets set.
			FriendAddResult(true, 0);
		}

		if (m_DeclinedList.Count > 0)
		{
			yield return PlayerNetwork.FriendRemove(pm.localPlayer.magicCode, m_DeclinedList.ToArray(), FriendRemoveResult);
		}
		else
		{
			FriendRemoveResult(true, 0);
		}
	}

    /// <summary>
    /// success and errCode are not checked; either outcome marks this half done.
    /// </summary>
    private void FriendAddResult(bool success, int errCode)
    {
        m_FriAddDone = true;
        TryCloseMe();
	}

    private void FriendRemoveResult(bool success, int errCode)
    {
        m_FriRmvDone = true;
        TryCloseMe();
	}

    private void TryCloseMe()
    {
        // Both requests must have reported, in either order, before the screen closes.
        if (m_FriAddDone && m_FriRmvDone)
        {
            UIManager.instance.RemoveCamera(0);
            Destroy(gameObject);
            GO.Get<FriendsUI>().UpdateFriendList();
        }
    }
}
