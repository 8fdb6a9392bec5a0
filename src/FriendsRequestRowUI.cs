/*
 * Fills one friend-request row in Start from info: the name, the level, and a portrait built from
 * the item ids the database resolves. info has to be assigned before Start runs. FriendsRequestUI
 * sets it right after instantiating the row.
 */
using UnityEngine;
using System.Collections.Generic;
using WWData;

public class FriendsRequestRowUI : MonoBehaviour
{
	public FriendsPortrait portrait;
	public TextMesh nameLabel;
	public SpriteText levelLabel;
	public UIStateToggleBtn selectedButton;

	public FriendInfo info { get; set; }

	// Use this for initialization
	void Start ()
	{
		if (info != null)
		{
			nameLabel.text = info.nickName;
			levelLabel.Text = System.Convert.ToString(info.level);

			ItemDatabase itemDb = GO.Get<ItemDatabase>();
			List<Item> items = new List<Item>();
			// Ids that GetById cannot resolve are skipped.
			foreach (int id in info.portrait)
			{
				Item rawItem = itemDb.GetById(id);
				if (rawItem != null)
				{
					items.Add(rawItem);
				}
			}
			portrait.Build(items, info.gender == PlayerGender.MALE, info.showHat);
		}
	}
}
