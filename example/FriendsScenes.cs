// The friends screen (UI_Friends: FriendsUI with its friend row and request screen prefabs) and the
// purchase screen (UI_DollarPurchase: Purchase with its success and failure boxes).
using UnityEngine;

public static partial class Scenes
{
	// a friend row's slots: the friends' cells, then the add-friend button cell
	public const int kFriendSlots = 3;

	/// <summary>
	/// Builds and loads the friends screen without a scene camera, since FriendsUI's Start
	/// registers its own uiCamera with UIManager.
	/// </summary>
	static void BuildFriends()
	{
		GameObject p = Host.Prefab("FriendsUI");
		p.layer = kUILayer;
		FriendsUI ui = p.AddComponent<FriendsUI>();
		ui.uiCamera = Add<Camera>(p, "Camera");
		ui.friendsList = Add<UIScrollList>(p, "FriendsList");
		ui.rowObject = FriendsRowPrefab();
		ui.requestObject = FriendsRequestPrefab();
		Load(p);
	}

	static void BuildPurchase()
	{
		GameObject p = Host.Prefab("Purchase");
		Purchase purchase = p.AddComponent<Purchase>();
		purchase.purchaseSuccess = Keyed(MsgBox<CommonMsgBox>("PurchaseSuccess"), "LOC_MSG_PURCHASE_SUCCESS", "LOC_MSG_OK");
		purchase.purchaseFailed = Keyed(MsgBox<CommonMsgBox>("PurchaseFailed"), "LOC_MSG_PURCHASE_FAILED", "LOC_MSG_OK");
		Load(p);
		SceneCamera(GameScene.kPurchase);
	}

	static GameObject FriendsRowPrefab()
	{
		GameObject p = Host.Prefab("FriendsRow");
		// The layer is set before any slot is added, because Node gives each child its parent's
		// layer.
		p.layer = kUILayer;
		FriendsRowUI row = p.AddComponent<FriendsRowUI>();
		// There is one slot more than kFriendSlots: with kFriendSlots = 3, slots 0 to 2 hold
		// friends and slot 3 is the add-friend button.
		row.slots = new FriendsSlotUI[kFriendSlots + 1];
		for (int i = 0; i < row.slots.Length; i++)
		{
			GameObject cell = Node(p, "Slot" + i);
			FriendsSlotUI slot = cell.AddComponent<FriendsSlotUI>();
			slot.isAddFriendButton = (i == kFriendSlots);
			slot.button = Add<UIRadioBtn>(cell, "Button");
			slot.nameButton = Add<UIButton>(cell, "NameButton");
			slot.nameLabel = Add<TextMesh>(cell, "Name");
			slot.levelLabel = Add<SpriteText>(cell, "LevelLabel");
			slot.levelNumber = Add<SpriteText>(cell, "Level");
			slot.portrait = Portrait(cell, "Portrait");
			row.slots[i] = slot;
		}
		return p;
	}

	static GameObject FriendsRequestPrefab()
	{
		GameObject p = Host.Prefab("FriendsRequestUI");
		// The modal layer goes on first, so the camera, accept button and list nodes below inherit
		// it.
		p.layer = kModalLayer;
		FriendsRequestUI ui = p.AddComponent<FriendsRequestUI>();
		ui.uiCamera = Add<Camera>(p, "Camera");
		ui.acceptButton = Add<UIButton>(p, "Accept");
		ui.friendsList = Add<UIScrollList>(p, "RequestList");

		GameObject r = Host.Prefab("FriendsRequestRow");
		// The request row is a separate prefab root, so it needs its own layer before its children
		// are added.
		r.layer = kModalLayer;
		FriendsRequestRowUI row = r.AddComponent<FriendsRequestRowUI>();
		row.portrait = Portrait(r, "Portrait");
		row.nameLabel = Add<TextMesh>(r, "Name");
		row.levelLabel = Add<SpriteText>(r, "Level");
		// FriendsRequestUI accepts the rows in the "Selected" state
		row.selectedButton = Icon(r, "Select", "Unselected", "Selected");
		// The row stays an unloaded prefab on the request screen, and FriendsUI fills
		// FriendsRequestUI.requestList before it instantiates that screen.
		ui.emptyRow = r;
		return p;
	}
}
