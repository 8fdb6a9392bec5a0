using UnityEngine;

/// <summary>
/// Short popup for an opened treasure: the icon (a toggle state named after the type, e.g.
/// "Gold" or "Trap") and the amount. It goes away by itself.
/// </summary>
public class TreasureBoxUI : MonoBehaviour
{
	private const float kShowSeconds = 1.5f;

	public TreasureType type;
	public string amountText;
	public UIStateToggleBtn icon;
	public SpriteText amountLabel;

	// BattleSelectUI sets type and amountText right after Instantiate, before Start.
	void Start()
	{
		icon.SetToggleState(type.ToString());
		amountLabel.Text = amountText;
		Destroy(gameObject, kShowSeconds);
	}
}
