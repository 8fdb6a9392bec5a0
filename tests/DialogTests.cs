// GlobalUI's dialogs and WWDialog driven by taps, and Purchase through the billing stand-in.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogTests : GameTest
{
	/// <summary>
	/// Looked up on every access, as in the other test classes.
	/// </summary>
	static GlobalUI globalUI { get { return GO.Get<GlobalUI>(); } }

	static T Opened<T>() where T : Component
	{
		// Runs one frame before the lookup, so each test reads a box only after the frame that
		// follows its Show call.
		Host.Frame();
		return Find<T>();
	}

	[Fact]
	public void MoneyNotEnoughOpensPurchaseOnlyOnOk()
	{
		BootWithPlayer();
		globalUI.ShowMoneyNotEnough("LOC_MSG_CHANGE_SPOT");
		CommonMsgBox box = Opened<CommonMsgBox>();
		Assert.Equal("Leave this spot?", box.messageLabel.labelControl.Text);
		Assert.Equal("Buy", box.okLabel.labelControl.Text);
		// Close answers without buying: the scene stays the prologue that Boot left.
		Tap(box.closeButton);
		Assert.Null(Find<CommonMsgBox>());
		Assert.Equal(GameScene.kPrologue, Application.loadedLevelName);

		globalUI.ShowMoneyNotEnough("LOC_MSG_CHANGE_SPOT");
		// Only OK moves to the purchase scene.
		Tap(Opened<CommonMsgBox>().okButton);
		Assert.Equal(GameScene.kPurchase, Application.loadedLevelName);
		Assert.NotNull(Find<Purchase>());
	}

	[Fact]
	public void BoxesAnswerTheirButtonsOnceAndHoldTheSceneInput()
	{
		Boot();
		// The male radio button on the scene below serves as a probe: UIManager.instance.Tap
		// returns false when something above holds the input.
		UIRadioBtn male = Find<CreatePlayerUI>().maleButton;
		List<string> answers = new List<string>();
		globalUI.ShowMsgBox("LOC_MSG_OK", "LOC_MSG_OK", delegate(bool ok) { answers.Add("A" + ok); });
		CommonMsgBox a = Opened<CommonMsgBox>();
		globalUI.ShowMsgBox2("LOC_MSG_OK", "LOC_MSG_OK", "LOC_MSG_PURCHASE", delegate(int b) { answers.Add("B" + b); });
		CommonMsgBox2 b2 = Opened<CommonMsgBox2>();
		// the boxes hold the input; the scene below gets no taps
		Assert.False(UIManager.instance.Tap(male));
		// Answering the second box records B2, but the first box still holds the input.
		Tap(b2.button2);
		Assert.False(UIManager.instance.Tap(male));
		// a second tap before the box is gone does not answer again
		UIManager.instance.Tap(a.closeButton);
		UIManager.instance.Tap(a.okButton);
		Host.Frame();
		Assert.Equal(new[] { "B2", "AFalse" }, answers);
		// Once both boxes are gone, the scene takes taps again.
		Assert.True(UIManager.instance.Tap(male));

		// without close: ok answers and the box stays, unless it is to be destroyed
		answers.Clear();
		globalUI.ShowMsgBoxWithoutClose("LOC_MSG_VERSION_LOW", "LOC_MSG_OK", delegate(bool ok) { answers.Add("C" + ok); });
		CommonMsgBoxWithoutClose c = Opened<CommonMsgBoxWithoutClose>();
		Assert.Null(c.closeButton);
		// Two OK taps answer twice and the box stays, so it is destroyed by hand before the next
		// one opens.
		Tap(c.okButton);
		Tap(c.okButton);
		Assert.NotNull(Find<CommonMsgBoxWithoutClose>());
		Object.Destroy(c.gameObject);
		// With the last argument true, OK also removes the box, so only one D answer follows.
		globalUI.ShowMsgBoxWithoutClose("LOC_MSG_VERSION_LOW", "LOC_MSG_OK", delegate(bool ok) { answers.Add("D" + ok); }, true);
		Tap(Opened<CommonMsgBoxWithoutClose>().okButton);
		Assert.Null(Find<CommonMsgBoxWithoutClose>());
		Assert.Equal(new[] { "CTrue", "CTrue", "DTrue" }, answers);

		// the help box is never shown with Show, yet has its message and closes
		globalUI.ShowHelpMsgBox("LOC_MSG_CHANGE_SPOT");
		CommonMsgBox help = Opened<CommonMsgBox>();
		Assert.Equal("Leave this spot?", help.messageLabel.labelControl.Text);
		Assert.Equal("OK", help.okLabel.labelControl.Text);
		Tap(help.okButton);
		Assert.Null(Find<CommonMsgBox>());
		Assert.True(UIManager.instance.Tap(male));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BoxesShowTheirIconsAndCounts()
	{
		Boot();
		globalUI.ShowPurchaseConfirmMsgBox(Item.Currency.CRYSTAL, 50, "LOC_MSG_PURCHASE");
		PurchaseConfirmMsgBox confirm = Opened<PurchaseConfirmMsgBox>();
		// The icon state is the currency's name.
		Assert.Equal("CRYSTAL", confirm.currencyIcon.StateName);
		Assert.Equal("50", confirm.countLabel.Text);
		Tap(confirm.okButton);

		// two rewards fill two slots; the third is hidden
		List<RewardItem> rewards = new List<RewardItem>
		{
			new RewardItem { type = RewardItem.Type.Crystal, count = 3 },
			new RewardItem { type = RewardItem.Type.Exp, count = 40 },
		};
		globalUI.ShowRewardMsgBox("LOC_MSG_QUEST_REWARD", rewards, false);
		RewardMsgBox reward = Opened<RewardMsgBox>();
		Assert.Equal(new[] { "Crystal", "Exp" }, reward.rewardIcons.Take(2).Select(i => i.StateName));
		// Only two rewards are given, so the third count is empty and its slot hidden.
		Assert.Equal(new[] { "3", "40", "" }, reward.rewardCounts.Select(c => c.Text));
		Assert.Equal(new[] { false, false, true }, reward.rewardIcons.Select(i => i.IsHidden()));
		Assert.True(reward.rewardCounts[2].IsHidden());
		Tap(reward.okButton);
		Assert.Null(Find<CommonMsgBox>());
	}

	[Fact]
	public void IndicatorAndWWDialogHoldTaps()
	{
		Boot();
		UIRadioBtn male = Find<CreatePlayerUI>().maleButton;
		DragMove drag = new GameObject("Drag").AddComponent<DragMove>();
		globalUI.ShowIndicator();
		Assert.False(UIManager.instance.Tap(male));
		// The indicator locks DragMove as well as taps, and hiding it releases both.
		Assert.True(drag.locked);
		globalUI.HideIndicator();
		Assert.True(UIManager.instance.Tap(male));
		Assert.False(drag.locked);

		// a dialog as a scene holds it: hidden until shown, hidden again by ok
		GameObject root = new GameObject("WWDialog") { layer = Scenes.kUILayer };
		WWDialog dialog = root.AddComponent<WWDialog>();
		dialog.messageLabel = Scenes.Add<SpriteText>(root, "Message");
		dialog.okButton = Scenes.Add<UIButton>(root, "OK");
		dialog.facebookButton = Scenes.Add<UIButton>(root, "Facebook");
		dialog.twitterButton = Scenes.Add<UIButton>(root, "Twitter");
		dialog.weiboButton = Scenes.Add<UIButton>(root, "Weibo");
		dialog.closeButton = Scenes.Add<UIButton>(root, "Close");
		dialog.background = Scenes.Add<UIButton>(root, "Background");
		Host.Frame();
		// Before Show the label is hidden and OK refuses taps.
		Assert.True(dialog.messageLabel.IsHidden());
		Assert.False(UIManager.instance.Tap(dialog.okButton));
		dialog.Show("Shared!");
		Assert.Equal("Shared!", dialog.messageLabel.Text);
		Assert.All(root.GetComponentsInChildren<UIButton>(), b => Assert.False(b.IsHidden()));
		// Sharing to a service leaves the dialog open with OK still shown.
		Tap(dialog.weiboButton);
		Assert.False(dialog.okButton.IsHidden());
		Tap(dialog.okButton);
		// OK hides every button and the label again.
		Assert.All(root.GetComponentsInChildren<UIButton>(), b => Assert.True(b.IsHidden()));
		Assert.True(dialog.messageLabel.IsHidden());
	}

	[Fact]
	public void UnpaidPurchaseDeliversNothingAndPaidDeliversCrystalsOrGold()
	{
		Player p = BootWithPlayer();
		LoadingThread.LoadLevelSync(GameScene.kPurchase);
		Host.Frame();
		Purchase purchase = Find<Purchase>();
		ProductInfo crystals = new ProductInfo { type = ProductType.Crystal, count = 60, productId = "crystal_60", rmb = 6 };
		int gold = p.gold;

		purchase.Buy(crystals);
		// Buy locks the input until its answer arrives two frames later.
		Assert.True(UIManager.instance.inputLocked);
		Host.RunFrames(2);
		Assert.False(UIManager.instance.inputLocked);
		CommonMsgBox box = Find<CommonMsgBox>();
		// This first Buy comes without AnswerNextPaid and fails, so no crystals arrive.
		Assert.Equal("The purchase did not go through.", box.messageLabel.labelControl.Text);
		Assert.Equal("OK", box.okLabel.labelControl.Text);
		Assert.Equal(0, p.crystal);
		Tap(box.okButton);

		CmBillingAndroid.Instance.AnswerNextPaid();
		purchase.Buy(crystals);
		Host.RunFrames(2);
		Assert.Equal(60, p.crystal);
		Assert.Equal("Thank you! Your purchase has arrived.", Find<CommonMsgBox>().messageLabel.labelControl.Text);
		Tap(Find<CommonMsgBox>().okButton);

		// AnswerNextPaid is called again for this purchase because the earlier paid answer was
		// used up by the crystal Buy.
		CmBillingAndroid.Instance.AnswerNextPaid();
		purchase.Buy(new ProductInfo { type = ProductType.Gold, count = 500, productId = "gold_500", rmb = 30 });
		Host.RunFrames(2);
		// The gold product adds its 500 gold and leaves the crystals at 60.
		Assert.Equal(gold + 500, p.gold);
		Assert.Equal(60, p.crystal);
		Assert.Empty(Host.errors);
	}
}
