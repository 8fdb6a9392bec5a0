using UnityEngine;

/// <summary>
/// Asks to confirm a purchase, showing the price: the currency icon (a toggle state named after
/// the currency, "GOLD" or "CRYSTAL") and the amount.
/// </summary>
public class PurchaseConfirmMsgBox : CommonMsgBox
{
	public Item.Currency currency;
	public int count;
	public UIStateToggleBtn currencyIcon;
	public SpriteText countLabel;

	// GlobalUI sets currency and count right after Instantiate, before Start.
	void Start()
	{
		currencyIcon.SetToggleState(currency.ToString());
		countLabel.Text = count.ToString();
	}
}
