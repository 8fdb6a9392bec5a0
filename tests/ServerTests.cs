using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using WWData;
using Xunit;

/// <summary>
/// Every PlayerNetwork call against the server stand-in, reached as the game reaches it: its URL
/// through http_proxy pointed at the stand-in on this machine.
/// </summary>
public class ServerTests : GameTest
{
	GameServerHost m_Server;

	void StartServer(string gifts = null, int minVersion = 0)
	{
		string file = null;
		if (gifts != null)
		{
			file = Path.Combine(m_SaveDir, "gifts.json");
			File.WriteAllText(file, gifts);
		}
		m_Server = GameServerHost.Start(0, file, minVersion);
		Environment.SetEnvironmentVariable("http_proxy", m_Server.url);
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("http_proxy", null);
		if (m_Server != null)
		{
			m_Server.Dispose();
		}
		GameUpdate.updatePromt = false;
		base.Dispose();
	}

	/// <summary>
	/// Registers the local player on the server as the game does, and returns its magic code.
	/// </summary>
	string Register(string name)
	{
		string mc = null;
		GameUpdate.CreatePlayerToServer(name, delegate(string code, int err) { mc = code; });
		RunUntil(() => mc != null);
		return mc;
	}

	/// <summary>
	/// Another player on the server, sent the way CreatePlayerToServer sends one.
	/// </summary>
	string OtherPlayer(string name, int level, int wizardPoint)
	{
		MObject data = new MObject();
		data.PutString("name", name);
		data.PutInt("level", level);
		data.PutInt("gender", 1);
		data.PutInt("wizard_point", wizardPoint);
		data.PutInt("current_pet", 7);
		data.PutString("spell_list", "100:0");
		string mc = null;
		PlayerNetwork.CreatePlayer(data, delegate(string code, int err) { mc = code; });
		RunUntil(() => mc != null);
		return mc;
	}

	[Fact]
	public void CreateStoresMagicCodeAndQueryGivesPlayer()
	{
		StartServer();
		Player p = BootWithPlayer();
		string mc = Register("Merlin");
		Assert.Equal(mc, p.magicCode);
		Assert.Equal("Merlin", p.nickName);
		Assert.Equal(mc, Saved().magicCode);

		PlayerUnitedData found = null;
		PlayerNetwork.QueryPlayer(mc, false, mc, delegate(PlayerUnitedData d, int err) { found = d; });
		RunUntil(() => found != null);
		Assert.Equal("Merlin", found.nickName);
		Assert.Equal(p.level, found.level);
		Assert.Equal(new[] { 1, 3, 4, 7, 9 }, found.items.Select(i => i.itemId).OrderBy(i => i));
	}

	[Fact]
	public void MatchNeverGivesTheAsker()
	{
		StartServer();
		Player p = BootWithPlayer();
		string mc = Register("Merlin");
		string other = OtherPlayer("Morgana", 1, 0);
		PlayerUnitedData[] found = null;
		PlayerNetwork.MatchPlayer(p.level, mc, delegate(PlayerUnitedData[] d, int err) { found = d; });
		RunUntil(() => found != null);
		Assert.Equal(new[] { other }, found.Select(d => d.magicCode));
	}

	[Fact]
	public void UpdateStoresRankAndTimeAndResumeUpdatesAfterInterval()
	{
		StartServer();
		Player p = BootWithPlayer();
		Register("Merlin");
		OtherPlayer("Morgana", 3, 50);
		PersonalInfoMgr.lastUpdateTime = Utility.GetCurrentFileTime();
		Assert.False(GameUpdate.IsNeedUpdate());
		PersonalInfoMgr.lastUpdateTime = Utility.GetCurrentTime().AddSeconds(-PlayerDefault.kUpdateToServerInterval).ToFileTime();
		Assert.True(GameUpdate.IsNeedUpdate());

		// a resume past the interval updates the player on the server
		p.wizardPoint = 80;
		Host.Pause(true);
		Host.Pause(false);
		RunUntil(() => !GameUpdate.IsNeedUpdate());
		Assert.Equal(1, p.wpRank);
		Assert.True((Utility.GetCurrentTime() - Utility.ToDateTime(PersonalInfoMgr.lastUpdateTime)).TotalSeconds < 60);

		p.wizardPoint = 10;
		int rank = 0;
		GameUpdate.UpateToServer(delegate(bool ok, int wpRank, int err) { rank = wpRank; });
		RunUntil(() => rank != 0);
		Assert.Equal(2, p.wpRank);
		Assert.Equal(2, Saved().wpRank);
	}

	[Fact]
	public void FriendRequestThenAcceptMakesTwoWayFriends()
	{
		StartServer();
		BootWithPlayer();
		string mc = Register("Merlin");
		string other = OtherPlayer("Morgana", 2, 0);

		bool? sent = null;
		PlayerNetwork.FriendAdd(mc, new[] { other }, delegate(bool ok, int err) { sent = ok; });
		RunUntil(() => sent != null);
		FriendInfo[] requests = null;
		PlayerNetwork.FriendRequestList(other, delegate(FriendInfo[] list, int err) { requests = list; });
		RunUntil(() => requests != null);
		Assert.Equal(new[] { "Merlin" }, requests.Select(f => f.nickName));

		bool? accepted = null;
		PlayerNetwork.FriendAdd(other, new[] { mc }, delegate(bool ok, int err) { accepted = ok; });
		RunUntil(() => accepted != null);
		FriendInfo[] friends = null;
		PlayerNetwork.FriendList(mc, delegate(FriendInfo[] list, int err) { friends = list; });
		RunUntil(() => friends != null);
		Assert.Equal(new[] { other }, friends.Select(f => f.magicCode));

		bool? removed = null;
		PlayerNetwork.FriendRemove(other, new[] { mc }, delegate(bool ok, int err) { removed = ok; });
		RunUntil(() => removed != null);
		friends = null;
		PlayerNetwork.FriendList(mc, delegate(FriendInfo[] list, int err) { friends = list; });
		RunUntil(() => friends != null);
		Assert.Empty(friends);
	}

	[Fact]
	public void RankListsTopAndAroundTheAsker()
	{
		StartServer();
		BootWithPlayer();
		string mc = Register("Merlin");
		OtherPlayer("Morgana", 5, 300);
		OtherPlayer("Nimue", 4, 200);
		PlayerRankInfo[] top = null, mine = null;
		PlayerNetwork.TopRankList(mc, delegate(PlayerRankInfo[] list, int err) { top = list; });
		RunUntil(() => top != null);
		Assert.Equal(new[] { "Morgana", "Nimue", "Merlin" }, top.Select(r => r.nickName));
		PlayerNetwork.MyRankList(mc, delegate(PlayerRankInfo[] list, int err) { mine = list; });
		RunUntil(() => mine != null);
		Assert.Equal(3, mine.Single(r => r.magicCode == mc).order);
	}

	[Fact]
	public void CrystalHarvestRestartsIt()
	{
		StartServer();
		BootWithPlayer();
		string mc = Register("Merlin");
		string other = OtherPlayer("Morgana", 2, 0);
		int eta = -1;
		bool finished = false;
		PlayerNetwork.CheckCrystal(false, mc, other, delegate(bool f, int e, int err) { finished = f; eta = e; });
		RunUntil(() => eta >= 0);
		Assert.True(finished);
		Assert.Equal(0, eta);
		eta = -1;
		PlayerNetwork.CheckCrystal(true, mc, other, delegate(bool f, int e, int err) { finished = f; eta = e; });
		RunUntil(() => eta >= 0);
		Assert.True(finished);
		Assert.True(eta > 0);
		// not ripe again yet: a second harvest is refused
		eta = -1;
		PlayerNetwork.CheckCrystal(true, mc, other, delegate(bool f, int e, int err) { finished = f; eta = e; });
		RunUntil(() => eta >= 0);
		Assert.False(finished);
	}

	[Fact]
	public void GiftsAreListedAndReceivedOnce()
	{
		StartServer("[{\"type\":1,\"count\":100},{\"type\":2,\"count\":5}]");
		BootWithPlayer();
		string mc = Register("Merlin");
		PlayerGift[] gifts = null;
		PlayerNetwork.GetPlayerGiftList(mc, delegate(PlayerGift[] list, int err) { gifts = list; });
		RunUntil(() => gifts != null);
		Assert.Equal(new[] { PlayerGift.Type.Gold, PlayerGift.Type.Crystal }, gifts.Select(g => g.type));

		List<bool> answers = new List<bool>();
		List<int> ids = new List<int> { gifts[0].id };
		PlayerNetwork.ReceivePlayerGift(mc, ids, delegate(bool ok, int err) { answers.Add(ok); });
		RunUntil(() => answers.Count == 1);
		PlayerNetwork.ReceivePlayerGift(mc, ids, delegate(bool ok, int err) { answers.Add(ok); });
		RunUntil(() => answers.Count == 2);
		Assert.Equal(new[] { true, false }, answers);
	}

	[Fact]
	public void ReceiptAndArenaCallsAreRefused()
	{
		StartServer();
		BootWithPlayer();
		string mc = Register("Merlin");
		int receiptErr = -1, arenaErr = -1;
		bool verified = true;
		PlayerNetwork.VerifyReceipt(mc, "crystal_10", "receipt", "t1", delegate(bool ok, int err) { verified = ok; receiptErr = err; });
		PlayerNetwork.ArenaContestReport(mc, 1, mc, true, delegate(bool ok, int err) { arenaErr = err; });
		RunUntil(() => receiptErr >= 0 && arenaErr >= 0);
		Assert.False(verified);
		Assert.Equal(PlayerNetwork.ERR_UNKOWN, receiptErr);
		Assert.Equal(PlayerNetwork.ERR_UNKOWN, arenaErr);
	}

	[Fact]
	public void NoServerGivesConnectErrorAndItsBox()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		BootWithPlayer();
		int err = -1;
		GameUpdate.CreatePlayerToServer("Merlin", delegate(string code, int e) { err = e; });
		RunUntil(() => err >= 0);
		Assert.Equal(PlayerNetwork.ERR_CONNECT_ERROR, err);

		GlobalUI.ShowNetworkError(err);
		Host.Frame();
		CommonMsgBox box = Find<CommonMsgBox>();
		Assert.Equal("LOC_MSG_NETWORK_ERROR", box.messageLabel.stringKey);
		Tap(box.okButton);
		Assert.Null(Find<CommonMsgBox>());
	}

	[Fact]
	public void ResumeOnAnOlderVersionOpensNeedUpdateBoxThatCannotBeClosed()
	{
		StartServer();
		BootWithPlayer();
		Register("Merlin");
		// the server now asks for a newer client; a resume past the update interval meets it
		m_Server.Dispose();
		StartServer(minVersion: GameInfo.kClientVersion + 1);
		PersonalInfoMgr.lastUpdateTime = Utility.GetCurrentTime().AddSeconds(-PlayerDefault.kUpdateToServerInterval).ToFileTime();
		Host.Pause(true);
		Host.Pause(false);
		RunUntil(() => Find<CommonMsgBoxWithoutClose>() != null);
		CommonMsgBoxWithoutClose box = Find<CommonMsgBoxWithoutClose>();
		Assert.Equal("LOC_MSG_VERSION_LOW", box.messageLabel.stringKey);
		Assert.True(GameUpdate.updatePromt);
		Assert.False(GameUpdate.IsNeedUpdate());
		Tap(box.okButton);
		Assert.NotNull(Find<CommonMsgBoxWithoutClose>());
	}
}
