/*
 * Shows one friend cell: a portrait, name and level for its FriendInfo, or hidden when info is
 * null. Setting info refreshes the cell only after Start has run; before that, Start does the
 * first refresh. Tapping the cell stores its info in FriendsUI.selected. For cells flagged
 * isAddFriendButton, Start skips the tap hookup and the first refresh.
 */
using UnityEngine;
using WWData;

[AddComponentMenu("Wizard World/Friends Slot UI")]
public class FriendsSlotUI : MonoBehaviour
{
    public bool isAddFriendButton;
    public UIRadioBtn button;
    public UIButton nameButton;
    public TextMesh nameLabel;
    public SpriteText levelLabel;
    public SpriteText levelNumber;
    public FriendsPortrait portrait;

    private bool m_Started;
    private FriendInfo m_Info;

    public FriendInfo info
    {
        get
        {
            return m_Info;
        }
        set
        {
            m_Info = value;
            if(m_Started)
            {
                UpdateUI();
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        if (!isAddFriendButton)
        {
			button.SetInputDelegate(OnTapFriend);
			UpdateUI();
        }
        m_Started = true;
    }
	
	private void OnTapFriend(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// Tapping an empty cell sets the selection to null.
			FriendsUI.selected = this.info;	
		}
	}
	
	private void UpdateUI()
	{
		if (info != null)
		{
			ItemDatabase itemDb = GO.Get<ItemDatabase>();
			System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
            // Unresolved item ids are left out of the portrait.
            foreach (int id in info.portrait)
            {
                Item rawItem = itemDb.GetById(id);
                if (rawItem != null)
                {
                    items.Add(rawItem);
                }
            }
			portrait.Build(items, info.gender == PlayerGender.MALE, info.showHat);
			SetVisible(true);
			nameLabel.text = info.nickName;
			levelNumber.Text = System.Convert.ToString(info.level);
		}
		else
		{
			SetVisible(false);
		}
	}
	
	private void SetVisible(bool visible)
    {
        if (portrait != null)
        {
            portrait.SetVisible(visible);
        }
		if (button != null)
		{
			// Hides the button by scaling it to zero instead of disabling it.
			button.transform.localScale = visible? Vector3.one : Vector3.zero;
		}
    }
}
