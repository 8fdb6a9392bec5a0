// The friends screen against the server stand-in: the request screen, friend rows and slots,
// selection and portraits.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FriendsTests : GameTest
{
	GameServerHost m_Server;
	string m_Mc;

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("http_proxy", null);
		m_Server.Dispose();
		FriendsUI.selected = null;
		FriendsRequestUI.requestList = null;
		base.Dispose();
	}

	// the local player registered on a fresh server
	void Register()
	{
		m_Server = GameServerHost.Start(0, null);
		Environment.SetEnvironmentVariable("http_proxy", m_Server.url);
		BootWithPlayer();
		GameUpdate.CreatePlayerToServer("Merlin", delegate(string code, int err) { m_Mc = code; });
		RunUntil(() => m_Mc != null);
	}

	// another (female, hat hidden) player wearing these items, who asks the local player to be friends
	string Asker(string name, int level, params int[] items)
	{
		MObject data = new MObject();
		data.PutString("name", name);
		data.PutInt("level", level);
		data.PutInt("gender", 1);
		data.PutInt("show_hat", 0);
		data.PutInt("current_pet", 7);
		data.PutString("spell_list", "100:0");
		data.PutObject("item_list", items.Select(i => (object)new Dictionary<string, object> { { "item_id", i } }).ToList());
		string mc = null;
		PlayerNetwork.CreatePlayer(data, delegate(string code, int err) { mc = code; });
		RunUntil(() => mc != null);
		Befriend(mc, m_Mc);
		return mc;
	}

	void Befriend(string from, string to)
	{
		bool? ok = null;
		PlayerNetwork.FriendAdd(from, new[] { to }, delegate(bool b, int err) { ok = b; });
		RunUntil(() => ok != null);
	}

	FriendInfo[] ServerList(bool friends)
	{
		FriendInfo[] list = null;
		FriendListDelegate cb = delegate(FriendInfo[] l, int err) { list = l; };
		if (friends)
		{
			PlayerNetwork.FriendList(m_Mc, cb);
		}
		else
		{
			PlayerNetwork.FriendRequestList(m_Mc, cb);
		}
		RunUntil(() => list != null);
		return list;
	}

	// opens the friends screen and waits for its request screen's rows
	static FriendsRequestRowUI[] OpenWithRequests(int count)
	{
		LoadingThread.LoadLevelSync(GameScene.kFriend);
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<FriendsRequestRowUI>().Count(r => r.nameLabel.text != "") == count);
		return UnityEngine.Object.FindObjectsOfType<FriendsRequestRowUI>();
	}

	static FriendsSlotUI[] Slots()
	{
		return UnityEngine.Object.FindObjectsOfType<FriendsSlotUI>().Where(s => !s.isAddFriendButton).ToArray();
	}

	static Material[] PortraitOf(FriendsSlotUI slot)
	{
		return slot.portrait.renderer.materials;
	}

	[Fact]
	public void AcceptingOneOfTwoRequestsAddsItDeclinesTheOtherAndRefreshesFriends()
	{
		Register();
		string morgana = Asker("Morgana", 2);
		Asker("Nimue", 3);
		FriendsRequestRowUI[] rows = OpenWithRequests(2);
		FriendsRequestRowUI row = rows.Single(r => r.nameLabel.text == "Morgana");
		Assert.Equal("2", row.levelLabel.Text);

		Tap(row.selectedButton);
		Tap(Find<FriendsRequestUI>().acceptButton);
		RunUntil(() => Find<FriendsRequestUI>() == null && Slots().Any(s => s.info != null));
		Assert.Null(FriendsRequestUI.requestList);
		Assert.Equal(new[] { morgana }, ServerList(true).Select(f => f.magicCode));
		Assert.Empty(ServerList(false));

		// one row: Morgana in the first slot, the others hidden; a tap selects her
		FriendsSlotUI[] slots = Slots();
		Assert.Equal(Scenes.kFriendSlots, slots.Length);
		FriendsSlotUI shown = slots.Single(s => s.info != null);
		Assert.Equal("Morgana", shown.nameLabel.text);
		Assert.Equal("2", shown.levelNumber.Text);
		Assert.Equal(Vector3.one, shown.button.transform.localScale);
		Assert.All(slots.Where(s => s != shown), s => Assert.False(s.portrait.renderer.enabled));
		Tap(shown.button);
		Assert.Equal(morgana, FriendsUI.selected.magicCode);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void NoneSelectedDeclinesAllAndFriendsOverflowIntoASecondRow()
	{
		Register();
		// face 9, hair 11, hat 2 and an item the database does not know
		string first = Asker("Morgana", 2, 9, 11, 2, 999);
		foreach (string name in new[] { "Nimue", "Vivien", "Elaine" })
		{
			Befriend(m_Mc, Asker(name, 1));
		}
		Befriend(m_Mc, first);
		Asker("Mordred", 4);

		FriendsRequestRowUI[] rows = OpenWithRequests(1);
		Assert.Equal("Unselected", rows[0].selectedButton.StateName);
		Tap(Find<FriendsRequestUI>().acceptButton);
		RunUntil(() => Find<FriendsRequestUI>() == null);
		Assert.Empty(ServerList(false));
		Assert.Equal(4, ServerList(true).Length);

		// the refresh refills the two rows it has: three friends and one
		RunUntil(() => Slots().Count(s => s.info != null) == 4);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<FriendsRowUI>().Length);

		// a female friend's face and hair; her hat is hidden and the unknown item skipped
		FriendsSlotUI slot = Slots().Single(s => s.info != null && s.info.magicCode == first);
		Material[] portrait = PortraitOf(slot);
		Assert.Same(Resources.Load("Items/Female/Face_Plain", typeof(Material)), portrait[0]);
		Assert.Same(Resources.Load("Items/Female/Hair_Long", typeof(Material)), portrait[1]);
		Assert.Same(GO.Get<GlobalUI>().transparentMat, portrait[2]);
		Assert.Empty(Host.errors);
	}
}
