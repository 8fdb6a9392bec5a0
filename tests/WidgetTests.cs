// Analytics and ads, sound, localisation, scene loading, the widgets, the device side, mini games,
// protocol encoding and native messages. Widgets no scene of ours holds are built here from their
// components, as a scene would hold them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WWData;
using Xunit;

public class WidgetTests : GameTest
{
	/// <summary>
	/// The console writer and device language saved here are put back in Dispose, because both are
	/// process-wide and shared with other tests.
	/// </summary>
	readonly TextWriter m_Out = Console.Out;
	/// <summary>
	/// Collects everything the game and the device layer write to the console during one test.
	/// Logged counts text in it.
	/// </summary>
	readonly StringWriter m_Log = new StringWriter();
	readonly string m_Language = Host.language;

	public WidgetTests()
	{
		// xUnit makes a new instance for each test, so each test starts with an empty log.
		Console.SetOut(m_Log);
	}

	public override void Dispose()
	{
		Console.SetOut(m_Out);
		Host.language = m_Language;
		// A static setting that the sound test turns on; it is reset so later boots start with
		// sound.
		PersonalInfoMgr.soundOff = false;
		base.Dispose();
	}

	/// <summary>
	/// Counts every occurrence of text in the log, overlapping ones included, because the search
	/// restarts one character past each hit. For example, "aa" in "aaa" counts 2.
	/// </summary>
	int Logged(string text)
	{
		string log = m_Log.ToString();
		int n = 0;
		for (int i = log.IndexOf(text); i >= 0; i = log.IndexOf(text, i + 1))
		{
			n++;
		}
		return n;
	}

	static GameObject Widget(string name)
	{
		// Placed on the UI layer, as the widgets in the game's scenes are.
		return new GameObject(name) { layer = Scenes.kUILayer };
	}

	static void Touch(TouchPhase phase, float x, float y)
	{
		// One touch is set and one frame is run, so the widget sees each phase in its own frame.
		Host.SetTouches(new Touch { phase = phase, position = new Vector2(x, y) });
		Host.Frame();
	}

	// a new process: the analytics and ad SDK wrappers start again
	static void NewProcess()
	{
		foreach (Type t in new[] { typeof(GameAnalytics), typeof(WZSDK) })
		{
			// The wrappers keep a private static mInited flag. Clearing it by reflection makes the
			// next boot initialise them again; if the field were renamed, GetField would return
			// null and this line would throw.
			t.GetField("mInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}
	}

	static void Load(string level)
	{
		// The synchronous load needs one frame to switch scenes and a second so that the new
		// scene's objects have run a frame.
		LoadingThread.LoadLevelSync(level);
		Host.RunFrames(2);
	}

	[Fact]
	public void AnalyticsStartsSdksAndSendsSceneEventsOnceAcrossRuns()
	{
		NewProcess();
		BootWithPlayer();
		// Each SDK start and the first interstitial request are logged exactly once per process
		// start.
		Assert.Equal(1, Logged("[umeng] start appKey=" + GameAnalytics.kAppKey));
		Assert.Equal(1, Logged("WZStat.initSDK("));
		Assert.Equal(1, Logged("AdInstlManager.requestAd()"));
		Ads.ShowInterstitial();
		Assert.Equal(1, Logged("AdInstlManager.show()"));

		// Pay scene, then home, then the pay scene again: the EnterPayScene event is sent only
		// once.
		Load(GameScene.kPurchase);
		Load(GameScene.kHome);
		Load(GameScene.kPurchase);
		Assert.Equal(1, Logged("[umeng] event EnterPayScene"));
		Assert.Equal(1, Logged("WZStat.setEvent(com.unity3d.player.UnityPlayer.currentActivity.getApplicationContext, EnterPayScene"));
		Assert.Equal(1, Logged("[umeng] event EnterGame"));
		Host.Pause(true);
		Assert.Equal(1, Logged("WZStat.onBackground("));

		// A second run in a new process. The log is not cleared, so counts still at 1 show that
		// the scene events were not sent again.
		Host.Reset();
		NewProcess();
		Boot();
		Load(GameScene.kPurchase);
		Assert.Equal(1, Logged("[umeng] event EnterPayScene"));
		Assert.Equal(1, Logged("[umeng] event EnterGame"));
		Host.Quit();
		Assert.Equal(1, Logged("WZStat.onExit("));
	}

	[Fact]
	public void BgmFollowsTheSceneStopsAndIsMutedWhenSoundIsOff()
	{
		BootWithPlayer();
		SoundManager sound = GO.Get<SoundManager>();
		// The title music plays from boot, and each scene with its own music swaps the clip.
		Assert.Same(sound.titleBGM, sound.audio.clip);
		Assert.True(sound.audio.isPlaying);
		Load(GameScene.kHome);
		Assert.Same(sound.homeBGM, sound.audio.clip);
		Assert.True(sound.audio.isPlaying);
		// as a battle starts
		GameEventMgr.Fire(GameEventType.STOP_BGM);
		Assert.False(sound.audio.isPlaying);
		Assert.Null(sound.audio.clip);

		// With sound off, the game mutes through the listener volume while the clip keeps playing.
		Assert.Equal(1f, AudioListener.volume);
		PersonalInfoMgr.soundOff = true;
		Load(GameScene.kHome);
		Assert.True(sound.audio.isPlaying);
		Assert.Equal(0f, AudioListener.volume);
		// a scene with no music of its own stops the last one
		Load(GameScene.kPrologue);
		GameEventMgr.Fire(GameEventType.PLAY_BGM);
		Assert.False(sound.audio.isPlaying);
	}

	[Fact]
	public void ChineseDeviceLocalisesLabelsImagesAndTips()
	{
		// Set before Boot so the game starts on a Chinese device.
		Host.language = "zh";
		Boot();
		GameObject go = Widget("Label");
		LocalLabel label = go.AddComponent<LocalLabel>();
		label.stringKey = "LOC_MSG_OK";
		// The two fonts are distinct objects so the assertions can tell which one the label chose;
		// the Chinese size of 20 is used over the English 30.
		label.enFont = new TextAsset();
		label.cnFont = new TextAsset();
		label.enFontSize = 30;
		label.cnFontSize = 20;
		LocalImage image = Widget("Image").AddComponent<LocalImage>();
		image.enImage = Host.Prefab("EN");
		image.cnImage = Host.Prefab("CN");
		GameObject tip = Widget("Tip");
		tip.AddComponent<LocalLabel>();
		tip.AddComponent<LoadingTipsUI>().tipsKeys = new[] { "LOC_COIN", "LOC_CRYSTAL" };
		Host.Frame();

		Assert.Equal("确定", label.labelControl.Text);
		Assert.Same(label.cnFont, label.labelControl.font);
		Assert.Equal(20f, label.labelControl.characterSize);
		// Skip(1) drops the image's own transform, leaving only the instantiated child.
		Assert.Equal(new[] { "CN(Clone)" }, image.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
		image.LoadImage(LocalLanguage.EN);
		Host.Frame();
		// LoadImage replaces the Chinese child rather than adding a second one.
		Assert.Equal(new[] { "EN(Clone)" }, image.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
		// The tip picks one of its keys at random, so either translation is accepted.
		Assert.Contains(tip.GetComponent<SpriteText>().Text, new[] { "金币", "水晶" });
	}

	[Fact]
	public void LoadingHidesTheOldSceneThenLoadsTheNext()
	{
		Boot();
		MeshRenderer old = Widget("Old").AddComponent<MeshRenderer>();
		UIScrollList list = Widget("List").AddComponent<UIScrollList>();
		// Before any frame runs, the old scene is already hidden: renderers are disabled, scroll
		// lists are deactivated and the loading indicator is shown.
		LoadingThread.LoadLevelSync(GameScene.kHome);
		Assert.False(old.enabled);
		Assert.False(list.gameObject.activeInHierarchy);
		Assert.NotNull(GameObject.Find("LoadingIndicator(Clone)"));
		Host.Frame();
		Assert.Equal(GameScene.kHome, Application.loadedLevelName);
		Assert.Null(Find<CreatePlayerUI>());
		// A destroyed object compares as false, so the old object went with its scene.
		Assert.False(old);
		Assert.NotNull(Find<Home>());
	}

	[Fact]
	public void CountdownTicksToItsEndAndCallsBackOnce()
	{
		Boot();
		CountdownLabel countdown = Widget("Countdown").AddComponent<CountdownLabel>();
		countdown.showHours = false;
		List<int> ticks = new List<int>();
		int done = 0;
		// Begin(2, ...) reports the remaining seconds to the tick callback. After the first frame
		// one second remains, shown as 00:01 because hours are off.
		countdown.Begin(2, delegate { done++; }, ticks.Add);
		Host.Frame();
		Assert.Equal(new[] { 1 }, ticks);
		Assert.Equal("00:01", countdown.GetComponent<SpriteText>().Text);
		// it counts on the device clock
		System.Threading.Thread.Sleep(1000);
		Host.RunSeconds(3);
		// 0 is ticked once and the done callback fires once, even though three more seconds are
		// run.
		Assert.Equal(new[] { 1, 0 }, ticks);
		Assert.Equal(1, done);
		Assert.True(countdown.GetComponent<SpriteText>().IsHidden());
	}

	[Fact]
	public void FpsLabelAndFrameAnimation()
	{
		Boot();
		SpriteText fps = Widget("FPS").AddComponent<SpriteText>();
		fps.gameObject.AddComponent<FPSLabel>();
		FrameAnimation anim = Widget("Anim").AddComponent<FrameAnimation>();
		// With a delay of 0.5, nothing shows at 0.4 s and frame 0 shows by 0.6 s.
		anim.delay = 0.5f;
		anim.frames = Enumerable.Range(0, 3).Select(i => Scenes.Add<UIButton>(anim.gameObject, "Frame" + i)).ToArray();
		Array.ForEach(anim.frames, f => f.Hide(true));
		Func<int[]> shown = () => Enumerable.Range(0, 3).Where(i => !anim.frames[i].IsHidden()).ToArray();
		Host.RunSeconds(0.4f);
		Assert.Empty(shown());
		Host.RunSeconds(0.2f);
		Assert.Equal(new[] { 0 }, shown());
		// a frame each 0.16 s, wrapping round
		Host.RunFrames(5);
		Assert.Equal(new[] { 1 }, shown());
		// At 30 frames a second, as the FPS label later reads, 5 frames is about 0.17 s, one step
		// to frame 1. Ten more frames is about 0.33 s, two steps, past frame 2 and back round to
		// 0.
		Host.RunFrames(10);
		Assert.Equal(new[] { 0 }, shown());
		// Stop hides every frame, and no frame comes back afterwards.
		anim.Stop();
		Host.RunFrames(10);
		Assert.Empty(shown());
		Host.RunSeconds(0.5f);
		Assert.Equal("FPS:30", fps.Text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DragMovesOppositeTheFingerWithinBoundsAndEasesAfterRelease()
	{
		Boot();
		DragMove drag = Widget("Map").AddComponent<DragMove>();
		// The offset along x is clamped between -50 and 50.
		drag.maxOffsetLeft = -50;
		drag.maxOffsetRight = 50;
		drag.easeMove = true;
		drag.dampSpeed = 1000;
		Host.Frame();
		Touch(TouchPhase.Began, 200, 300);
		Touch(TouchPhase.Moved, 190, 300);
		// The finger moved 10 to the left and the map moved 10 to the right.
		Assert.Equal(10f, drag.transform.position.x, 3);
		Touch(TouchPhase.Moved, 100, 300);
		// A further 90 to the left would make 100, so the map is held at the right bound of 50.
		Assert.Equal(50f, drag.transform.position.x, 3);
		Touch(TouchPhase.Moved, 120, 300);
		Touch(TouchPhase.Moved, 130, 300);
		// Moving back 30 to the right takes it from 50 to 20. Each move's change is applied to the
		// clamped position, not to an unclamped one.
		Assert.Equal(20f, drag.transform.position.x, 3);
		Touch(TouchPhase.Ended, 130, 300);
		// After release the map keeps going the way it last moved and eases to a stop without
		// passing the left bound; one more second changes nothing.
		Host.RunSeconds(2);
		float x = drag.transform.position.x;
		Assert.InRange(x, -50f, 10f);
		Host.RunSeconds(1);
		Assert.Equal(x, drag.transform.position.x);
	}

	class MouseLog : MonoBehaviour
	{
		/// <summary>
		/// Records which mouse messages the target's object received, in order.
		/// </summary>
		public List<string> calls = new List<string>();
		void OnMouseDown() { calls.Add("Down"); }
		void OnMouseDrag() { calls.Add("Drag"); }
		void OnMouseUp() { calls.Add("Up"); }
	}

	static void MainCamera()
	{
		// The camera sits at z -10 looking towards the origin, so rays from touches reach
		// colliders placed there.
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
	}

	[Fact]
	public void TouchesBecomeMouseMessagesOnTheHitCollider()
	{
		Boot();
		MainCamera();
		Widget("TouchToMouse").AddComponent<TouchToMouse>();
		GameObject target = Widget("Target");
		target.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		MouseLog log = target.AddComponent<MouseLog>();
		// Began over the box at the origin sends Down, and a move still on it sends Drag. The move
		// off the box sends nothing, and Ended sends Up.
		Touch(TouchPhase.Began, 480, 320);
		Touch(TouchPhase.Moved, 500, 330);
		Touch(TouchPhase.Moved, 800, 600);
		Touch(TouchPhase.Ended, 490, 320);
		Assert.Equal(new[] { "Down", "Drag", "Up" }, log.calls);
	}

	[Fact]
	public void DrawnGestureCallsTheMatcherWithItsSpellOrNull()
	{
		Boot();
		MainCamera();
		SpellDrawPanel panel = Widget("DrawPanel").AddComponent<SpellDrawPanel>();
		panel.enable = true;
		panel.track = Host.Prefab("Track");
		Host.Frame();
		List<string> matched = new List<string>();
		// Set after the first frame. It receives the spell id and rating, or an empty id and 0.
		panel.spellMatchHandler = delegate(string present, float rating) { matched.Add(present + ":" + rating); };

		// a "Z": right, down-left, right is Fireball's move
		Touch(TouchPhase.Began, 100, 500);
		Touch(TouchPhase.Moved, 200, 500);
		// The track prefab appears once the finger moves and is gone a frame after release.
		Assert.NotNull(GameObject.Find("Track(Clone)"));
		Touch(TouchPhase.Moved, 100, 400);
		Touch(TouchPhase.Moved, 200, 400);
		Touch(TouchPhase.Ended, 200, 400);
		Host.Frame();
		Assert.Null(GameObject.Find("Track(Clone)"));
		// up and down twice matches nothing
		Touch(TouchPhase.Began, 100, 500);
		foreach (float y in new float[] { 600, 500, 600, 500 })
		{
			Touch(TouchPhase.Moved, 100, y);
		}
		Touch(TouchPhase.Ended, 100, 500);
		// The Z matches spell 100 with rating 1; the up-and-down stroke gives an empty id with
		// rating 0.
		Assert.Equal(new[] { "100:1", ":0" }, matched);
	}

	[Fact]
	public void AdaptableAssetsAndSpellObjects()
	{
		Player p = BootWithPlayer();
		AdaptableAsset asset = Widget("Asset").AddComponent<AdaptableAsset>();
		// AdaptableAsset takes prefabs and AdaptableAsset2 takes resource paths. Here the first
		// picks the high one and the second the low one.
		asset.lowRes = Host.Prefab("Low");
		asset.highRes = Host.Prefab("High");
		AdaptableAsset2 asset2 = Widget("Asset2").AddComponent<AdaptableAsset2>();
		asset2.lowRes = "Art/BgLow";
		asset2.highRes = "Art/BgHigh";

		Player target = playerMgr.CreatePlayer(new PlayerUnitedData { level = 1, currentPet = 7 });
		target.transform.position = new Vector3(100, 0, 0);
		SpellBehaviour spell = new GameObject("Spell").AddComponent<SpellBehaviour>();
		spell.owner = p;
		spell.target = target;
		// At speed 30 towards a target 100 away on x, the spell has moved about 30 after one
		// second and stays at y 0.
		spell.Speed = 30;
		SpellHolder holder = new GameObject("Holder").AddComponent<SpellHolder>();
		// A holder with a duration of 2 is gone after 2.1 s; kept has no duration set and
		// survives.
		holder.duration = 2;
		SpellHolder kept = new GameObject("Kept").AddComponent<SpellHolder>();
		Host.Frame();
		Assert.NotNull(GameObject.Find("High(Clone)"));
		Assert.Null(GameObject.Find("Low(Clone)"));
		Assert.NotNull(GameObject.Find("BgLow(Clone)"));

		Host.RunSeconds(1);
		Assert.InRange(spell.transform.position.x, 29f, 32f);
		Assert.Equal(0f, spell.transform.position.y);
		Host.RunSeconds(1.1f);
		Assert.False(holder);
		Assert.True(spell);
		Host.RunSeconds(1);
		Assert.False(spell);
		Assert.True(kept);
	}

	[Fact]
	public void PlayerFigureWearsItsEquipment()
	{
		Player p = BootWithPlayer();
		MeshRenderer figure = p.GetComponentInChildren<MeshRenderer>();
		Material transparent = GO.Get<GlobalUI>().transparentMat;
		Func<string[]> names = () => figure.materials.Select(m => m == transparent ? "-" : m.name).ToArray();
		// Slot names are listed in material order, with "-" for a slot given the transparent
		// material.
		Assert.Equal(new[] { "CharacterMale_Boots", "Pants_Linen", "Face_Plain", "Cloth_Apprentice", "-", "Hair_Short", "Wand_Oak", "-", "CharacterMale_Hand", "CharacterMale_Hat" }, names());
		// The three crystal effect objects under the figure start switched off.
		Transform[] fx = Enumerable.Range(1, 3).Select(i => figure.transform.Find("FX_EquipCystalItem" + i)).ToArray();
		Assert.All(fx, f => Assert.False(f.gameObject.activeSelf));

		// a robe hides the cloth and the pants, a staff the wand; the hat may be hidden
		foreach (int id in new[] { 6, 5, 8 })
		{
			p.AddItem(PlayerItem.FromRawItem(GO.Get<ItemDatabase>().GetById(id)));
			p.EquipItem(id);
		}
		p.showHat = false;
		// RefreshRenderer applies the newly equipped items and showHat to the figure's materials.
		p.RefreshRenderer();
		Assert.Equal(new[] { "CharacterMale_Boots", "-", "Face_Plain", "-", "Robe_Star", "Hair_Short", "-", "Staff_Crystal", "CharacterMale_Hand", "-" }, names());
		// The equipped crystal items turn all three effects on.
		Assert.All(fx, f => Assert.True(f.gameObject.activeSelf));
		MeshRenderer wand = Widget("Wand").AddComponent<MeshRenderer>();
		MeshRenderer staff = Widget("Staff").AddComponent<MeshRenderer>();
		// With a staff equipped, the wand renderer is turned off and the staff renderer takes the
		// staff's material.
		p.playerRenderer.RenderWeapon(wand, staff);
		Assert.False(wand.enabled);
		Assert.Equal("Staff_Crystal", staff.material.name);

		// built again, the new figure shows its own effects
		p.CreateRenderer();
		figure = p.GetComponentInChildren<MeshRenderer>();
		Assert.All(Enumerable.Range(1, 3), i => Assert.True(figure.transform.Find("FX_EquipCystalItem" + i).gameObject.activeSelf));
	}

	[Fact]
	public void DeviceSideWidgetsAndEscapeKey()
	{
		Boot();
		MainCamera();
		// Device.systemLanguage follows the host language.
		Assert.Equal(Host.language, Device.systemLanguage);
		NativeTextField field = Widget("Field").AddComponent<NativeTextField>();
		field.rightBottom = Scenes.Node(field.gameObject, "RightBottom").transform;
		field.transform.position = new Vector3(-100, 50, 0);
		// The field spans -100 to 140 in x and 50 to -10 in y, so it is 240 wide and 60 high. Its
		// left edge of 380 and top of 270 put the world origin at 480, 320 on screen, with y
		// growing downwards.
		field.rightBottom.position = new Vector3(140, -10, 0);
		SysFontLabel font = Widget("SysFont").AddComponent<SysFontLabel>();
		font.gameObject.AddComponent<MeshRenderer>();
		font.text = "Hi";
		GameObject input = Widget("Input");
		SysInputField inputField = input.AddComponent<SysInputField>();
		inputField.tapButton = Scenes.Add<UIButton>(input, "Button");
		inputField.textLabel = Scenes.Add<TextMesh>(input, "Text");
		Host.Frame();

		// The first native field gets id 1.
		Assert.Equal(1, Logged("AndroidEditText.createEditText(1, 380, 270, 240, 60)"));
		Host.TypeText("Merlin");
		Assert.Equal("Merlin", field.text);
		// hidden and shown again, the field is made anew
		field.gameObject.active = false;
		field.gameObject.active = true;
		Assert.Equal(1, Logged("AndroidEditText.createEditText(2, 380, 270, 240, 60)"));
		UnityEngine.Object.Destroy(field.gameObject);
		Host.Frame();
		// Destroying the object destroys both native fields, each exactly once.
		Assert.Equal(1, Logged("AndroidEditText.destroyEditText(1)"));
		Assert.Equal(1, Logged("AndroidEditText.destroyEditText(2)"));

		// The label renders its text into a 256 by 256 texture.
		Assert.Equal(1, Logged("renderTextToTexture(Hi, 256, 256"));
		font.Hide(true);
		Assert.False(font.renderer.enabled);
		// Empty text is rendered as a single space, and the resume renders it once more, which
		// makes two.
		font.SetText("");
		Host.Pause(false);
		Assert.Equal(2, Logged("renderTextToTexture( , 256"));

		Tap(inputField.tapButton);
		// A second tap while the keyboard is open does not open another one.
		Tap(inputField.tapButton);
		Assert.Equal(1, Logged("TouchScreenKeyboard.Open("));
		Host.TypeText("Nimue");
		// The field picks up the keyboard text over the following frames.
		Host.RunSeconds(0.3f);
		Assert.Equal("Nimue", inputField.textLabel.text);
		Assert.Equal("Nimue", inputField.text);

		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		// Escape leads to a single exitWithUI call.
		Assert.Equal(1, Logged("CmgameApplication.exitWithUI()"));
	}

	[Fact]
	public void MiniGamesRespawnOnlyAfterTheirIntervalAcrossRuns()
	{
		Boot();
		// No saved spawn for this code means the game may respawn.
		Assert.True(MiniGame.ShouldGameRespawn("mc", MiniGame.kPickBookGame));
		MiniGame.Save("mc", MiniGame.kPickBookGame);
		MiniGame.Save("mc", MiniGame.kVisitGame);
		Assert.False(MiniGame.ShouldGameRespawn("mc", MiniGame.kPickBookGame));
		Assert.False(MiniGame.ShouldGameRespawn("mc", MiniGame.kVisitGame));
		// Spawn times are kept per magic code, so another code is unaffected.
		Assert.True(MiniGame.ShouldGameRespawn("other", MiniGame.kPickBookGame));

		// both spawned 700 s ago: past the book's 600 s, not the visit's day
		MiniGameArchive archive = SaveGame.LoadObject(SaveGame.miniGameArchivePath, typeof(MiniGameArchive)) as MiniGameArchive;
		// Every saved spawn time is moved 700 seconds back and written out, and the new boot reads
		// it from disk.
		archive.data.ForEach(d => d.lastSpawnTime = Utility.GetCurrentTime().AddSeconds(-700).ToFileTime());
		SaveGame.SaveObject(archive, SaveGame.miniGameArchivePath);
		Host.Reset();
		Boot();
		Assert.True(MiniGame.ShouldGameRespawn("mc", MiniGame.kPickBookGame));
		Assert.False(MiniGame.ShouldGameRespawn("mc", MiniGame.kVisitGame));

		// The checks on both award types rest on chance, over 100 draws from kAwardItems.
		List<MiniGame.AwardItem> awards = Enumerable.Range(0, 100).Select(i => MiniGame.RandomAwardItem()).ToList();
		Assert.All(awards, a => Assert.Contains(a, MiniGame.kAwardItems));
		Assert.Contains(awards, a => a.type == MiniGame.AwardItemType.EXP);
		Assert.Contains(awards, a => a.type == MiniGame.AwardItemType.GOLD);
	}

	[Fact]
	public void EncodingSafeValuesGiftKeysAndSpellLookups()
	{
		Player p = BootWithPlayer();
		string text = "{\"action\":\"10001\",\"name\":\"梅林\"}";
		string sealedText = WWEncrypt.Encrypt(text);
		// The encrypted text must not contain the plain action number.
		Assert.DoesNotContain("10001", sealedText);
		// zero padding comes back with the text
		Assert.Equal(text, WWEncrypt.Decrypt(sealedText).TrimEnd('\0'));
		// Input that is not Base64 gives an empty string rather than an exception.
		Assert.Equal("", WWEncrypt.Decrypt("not base64!"));
		// The MD5 of abc, as lower-case hex.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", WWEncrypt.GetMd5String("abc"));
		// ShuffleString of abcde gives the same result as GetMd5String on the reordered cbaed.
		Assert.Equal(WWEncrypt.GetMd5String("cbaed"), WWEncrypt.ShuffleString("abcde"));

		SafeInteger i = new SafeInteger();
		// A fresh SafeInteger reads 0, and a negative value and long.MinValue come back unchanged.
		Assert.Equal(0, i.Get());
		i.Set(-1207);
		Assert.Equal(-1207, i.Get());
		SafeLong l = new SafeLong();
		l.Set(long.MinValue);
		Assert.Equal(long.MinValue, l.Get());

		// The first gift type maps to an empty key and the others to their localisation keys, in
		// enum order.
		Assert.Equal(new[] { "", "LOC_COIN", "LOC_CRYSTAL", "LOC_LEVEL" },
			Enum.GetValues(typeof(PlayerGift.Type)).Cast<PlayerGift.Type>().Select(t => new PlayerGift { type = t }.GetTypeNameKey()));

		SpellDatabase db = GO.Get<SpellDatabase>();
		Assert.Equal("616", db.GetById(100).move);
		// Id 1 is not a spell and gives null; after RemoveById, id 404 is absent too.
		Assert.Null(db.GetById(1));
		db.RemoveById(404);
		Assert.Null(db.GetById(404));
		// BuildString pairs the ids with their levels as id:level, separated by commas.
		Assert.Equal("100:1,200:2", SpellDatabase.BuildString(new List<int> { 100, 1, 200, 2 }));
		Assert.Equal(string.Join(",", p.spells.Select(s => s.spell.id + ":" + s.level)), SpellDatabase.BuildString(p.spells));
		Assert.Empty(Host.errors);
		// An odd count leaves an id without a level: the result is empty and exactly one error is
		// logged.
		Assert.Equal("", SpellDatabase.BuildString(new List<int> { 100, 1, 200 }));
		Assert.Single(Host.errors);
	}

	[Fact]
	public void NativeMessagesSaveOnTerminateAndLogMemoryWarning()
	{
		Player p = BootWithPlayer();
		p.gold = 777;
		// A terminate message to the GO object saves the player at once, including the gold
		// changed just before.
		Host.SendNative("GO", "ApplicationWillTerminate", "");
		Assert.Equal(777, Saved().gold);
		Host.SendNative("GO", "ApplicationDidReceiveMemoryWarning", "");
		// The memory warning is only logged.
		Assert.Equal(1, Logged("Application got memory warning."));
		Assert.Empty(Host.errors);
	}
}
