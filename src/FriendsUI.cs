using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Friends screen: the friend list in rows of slots, and the request screen when requests wait.
/// </summary>
public class FriendsUI : MonoBehaviour
{
	public Camera uiCamera;
	public UIScrollList friendsList;
	public GameObject rowObject;
	public GameObject requestObject;

	/// <summary>
	/// The friend whose slot was tapped last.
	/// </summary>
	public static FriendInfo selected;

	private List<FriendsRowUI> m_Rows = new List<FriendsRowUI>();

	void Start()
	{
		UIManager.instance.AddCamera(uiCamera, 1 << uiCamera.gameObject.layer);
		UpdateFriendList();
		PlayerNetwork.FriendRequestList(GO.Get<PlayerManager>().localPlayer.magicCode, OnRequestList);
	}

	/// <summary>
	/// Asks the server for the friends and refills the rows from the first; a row is added when
	/// all are full.
	/// </summary>
	public void UpdateFriendList()
	{
		PlayerNetwork.FriendList(GO.Get<PlayerManager>().localPlayer.magicCode, OnFriendList);
	}

	private void OnFriendList(FriendInfo[] friends, int err)
	{
		if (friends == null)
		{
			GlobalUI.ShowNetworkError(err);
			return;
		}
		foreach (FriendsRowUI row in m_Rows)
		{
			row.Clear();
		}
		int index = 0;
		foreach (FriendInfo info in friends)
		{
			while (index < m_Rows.Count && m_Rows[index].IsFull())
			{
				++index;
			}
			if (index == m_Rows.Count)
			{
				GameObject obj = Instantiate(rowObject) as GameObject;
				friendsList.AddItem(obj);
				m_Rows.Add(obj.GetComponent<FriendsRowUI>());
			}
			m_Rows[index].Add(info);
		}
	}

	// The request screen reads FriendsRequestUI.requestList in its Start.
	private void OnRequestList(FriendInfo[] requests, int err)
	{
		if (requests != null && requests.Length > 0)
		{
			FriendsRequestUI.requestList = requests;
			Instantiate(requestObject);
		}
	}
}
