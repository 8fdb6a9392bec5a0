/*
 * Drives the game's PlayerNetwork and GameUpdate calls against a local GameServerHost, with
 * http_proxy set so that the game's web requests reach it. Each test starts the server, optionally
 * with a gifts file and a minimum client version, and then boots a player. It queues calls whose
 * callbacks store results in captured locals, and RunUntil pumps frames until every sentinel has
 * changed. Process-wide state that would leak into later tests, the proxy variable and
 * GameUpdate.updatePromt, is reset in Dispose.
 */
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
	/// <summary>
	/// Null until StartServer runs. A test may replace it after disposing the old one, and Dispose
	/// stops whichever server is current.
	/// </summary>
	GameServerHost m_Server;

	/// <summary>
	/// When gifts is given it is written as gifts.json in the save folder and that path is handed
	/// to the server; null starts the server with no gifts file. A minVersion above
	/// GameInfo.kClientVersion makes the server ask for a newer client, as the version test uses
	/// it.
	/// </summary>
	void StartServer(string gifts = null, int minVersion = 0)
	{
		string file = null;
		if (gifts != null)
		{
			file = Path.Combine(m_SaveDir, "gifts.json");
			File.WriteAllText(file, gifts);
		}
		m_Server = GameServerHost.Start(0, file, minVersion);
		// Set only after the server is up, so the proxy the game uses is this server's own URL.
		Environment.SetEnvironmentVariable("http_proxy", m_Server.url);
	}

	public override void Dispose()
	{
		// Cleared first, so a later test without a server does not send its requests to this
		// stopped one.
		Environment.SetEnvironmentVariable("http_proxy", null);
		if (m_Server != null)
		{
			m_Server.Dispose();
		}
		// A static flag that the version test sets; left true, it would carry into the next test.
		GameUpdate.updatePromt = false;
		base.Dispose();
	}

	/// <summary>
	/// Registers the local player on the server as the game does, and returns its magic code.
	/// </summary>
	string Register(string name)
	{
		string mc = null;
		// mc stays null until the callback runs, so RunUntil pumps frames until the server answers
		// with a code.
		GameUpdate.CreatePlayerToServer(name, delegate(string code, int err) { mc = code; });
		RunUntil(() => mc != null);
		return mc;
	}

	/// <summary>
	/// Another player on the server, sent the way CreatePlayerToServer sends one.
	/// </summary>
	string OtherPlayer(string name, int level, int wizardPoint)
	{
		// These fields mirror what CreatePlayerToServer sends. The level and wizard_point values
		// are what the rank assertions compare against.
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
	public void EachCallReachesTheServerAndItsAnswerIsRead()
	{
		// One gift of type 2 with count 5, which the final assertions read back as a Crystal gift
		// of 5.
		StartServer("[{\"type\":2,\"count\":5}]");
		Player p = BootWithPlayer();
		string mc = Register("Merlin");
		Assert.Equal(mc, p.magicCode);
		Assert.Equal("Merlin", p.nickName);
		Assert.Equal(mc, Saved().magicCode);
		string other = OtherPlayer("Morgana", 1, 300);

		// All six requests are queued before any answer is awaited, so they are in flight
		// together. Each sentinel (null, or -1 for eta) changes only inside its own callback.
		PlayerUnitedData found = null;
		PlayerNetwork.QueryPlayer(mc, false, mc, delegate(PlayerUnitedData d, int err) { found = d; });
		PlayerUnitedData[] matched = null;
		PlayerNetwork.MatchPlayer(p.level, mc, delegate(PlayerUnitedData[] d, int err) { matched = d; });
		PlayerRankInfo[] top = null, mine = null;
		PlayerNetwork.TopRankList(mc, delegate(PlayerRankInfo[] list, int err) { top = list; });
		PlayerNetwork.MyRankList(mc, delegate(PlayerRankInfo[] list, int err) { mine = list; });
		int eta = -1;
		// eta becomes -2 when the answer is negative, so RunUntil still ends and the assertion on
		// 0 fails instead of the test hanging.
		PlayerNetwork.CheckCrystal(false, mc, other, delegate(bool f, int e, int err) { eta = f ? e : -2; });
		PlayerGift[] gifts = null;
		PlayerNetwork.GetPlayerGiftList(mc, delegate(PlayerGift[] list, int err) { gifts = list; });
		RunUntil(() => found != null && matched != null && top != null && mine != null && eta != -1 && gifts != null);
		Assert.Equal("Merlin", found.nickName);
		Assert.Equal(new[] { 1, 3, 4, 7, 9 }, found.items.Select(i => i.itemId).OrderBy(i => i));
		Assert.Equal("Morgana", matched.Single(d => d.magicCode == other).nickName);
		PlayerRankInfo morgana = top.Single(r => r.magicCode == other);
		// Morgana, at level 1 with 300 wizard points, is expected first in the top list with order
		// 1.
		Assert.Equal(new object[] { "Morgana", 1, 300, 1 }, new object[] { morgana.nickName, morgana.level, morgana.wizardPoint, morgana.order });
		Assert.Equal("Merlin", mine.Single(r => r.magicCode == mc).nickName);
		Assert.Equal(0, eta);
		Assert.Equal(new object[] { PlayerGift.Type.Crystal, 5 }, new object[] { gifts[0].type, gifts[0].count });

		// a gift received; a receipt is never verified and the arena is not served
		bool? received = null;
		PlayerNetwork.ReceivePlayerGift(mc, new List<int> { gifts[0].id }, delegate(bool ok, int err) { received = ok; });
		// -1 means not answered yet; a success maps to 0, so any completed answer ends the wait.
		int receiptErr = -1, infoErr = -1, reportErr = -1;
		PlayerNetwork.VerifyReceipt(mc, "crystal_10", "receipt", "t1", delegate(bool ok, int err) { receiptErr = ok ? 0 : err; });
		PlayerNetwork.GetArenaContestInfo(mc, 1, delegate(ArenaContestInfo info, int err) { infoErr = err; });
		PlayerNetwork.ArenaContestReport(mc, 1, other, true, delegate(bool ok, int err) { reportErr = err; });
		RunUntil(() => received != null && receiptErr >= 0 && infoErr >= 0 && reportErr >= 0);
		Assert.True(received);
		Assert.Equal(new[] { PlayerNetwork.ERR_UNKOWN, PlayerNetwork.ERR_UNKOWN, PlayerNetwork.ERR_UNKOWN }, new[] { receiptErr, infoErr, reportErr });
	}

	[Fact]
	public void UpdateStoresRankAndTimeAndResumeUpdatesAfterInterval()
	{
		StartServer();
		Player p = BootWithPlayer();
		Register("Merlin");
		OtherPlayer("Morgana", 3, 50);
		// No update is due at the current time. With the time set kUpdateToServerInterval seconds
		// back, one is, so reaching the interval counts as due.
		PersonalInfoMgr.lastUpdateTime = Utility.GetCurrentFileTime();
		Assert.False(GameUpdate.IsNeedUpdate());
		PersonalInfoMgr.lastUpdateTime = Utility.GetCurrentTime().AddSeconds(-PlayerDefault.kUpdateToServerInterval).ToFileTime();
		Assert.True(GameUpdate.IsNeedUpdate());

		// a resume past the interval updates the player on the server
		p.wizardPoint = 80;
		// The pause and resume is what starts the update. RunUntil waits until lastUpdateTime is
		// fresh again.
		Host.Pause(true);
		Host.Pause(false);
		RunUntil(() => !GameUpdate.IsNeedUpdate());
		// 80 wizard points beats Morgana's 50, so the server ranks this player first.
		Assert.Equal(1, p.wpRank);
		Assert.True((Utility.GetCurrentTime() - Utility.ToDateTime(PersonalInfoMgr.lastUpdateTime)).TotalSeconds < 60);

		// Dropping to 10, below Morgana's 50, moves the player to rank 2, both in memory and in
		// the saved file. A rank of 0 marks no answer yet.
		p.wizardPoint = 10;
		int rank = 0;
		GameUpdate.UpateToServer(delegate(bool ok, int wpRank, int err) { rank = wpRank; });
		RunUntil(() => rank != 0);
		Assert.Equal(2, p.wpRank);
		Assert.Equal(2, Saved().wpRank);
	}

	[Fact]
	public void NoServerGivesConnectErrorAndItsBox()
	{
		// A proxy address with nothing answering on it, so the request fails to connect.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		BootWithPlayer();
		int err = -1;
		GameUpdate.CreatePlayerToServer("Merlin", delegate(string code, int e) { err = e; });
		RunUntil(() => err >= 0);
		Assert.Equal(PlayerNetwork.ERR_CONNECT_ERROR, err);

		// One frame lets the box appear before it is searched for.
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
		// updatePromt stays true until Dispose resets it.
		Assert.True(GameUpdate.updatePromt);
		Assert.False(GameUpdate.IsNeedUpdate());
		// Console output is captured only around the tap, since the device layer reports OpenURL
		// by writing to the console.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Tap(box.okButton);
		Console.SetOut(console);
		// The box cannot be dismissed: it is still there after its button is tapped.
		Assert.NotNull(Find<CommonMsgBoxWithoutClose>());
		// the download button opens the game's store page
		Assert.Contains("Application.OpenURL(" + GameInfo.kAppStoreUrl + ")", log.ToString());
	}
}
