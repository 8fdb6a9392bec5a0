// The Unity player's part: builds each scene's objects as its scene file would hold them, with the
// fields an inspector sets, and blank placeholders for prefabs and art. The tests reuse it.
using System;
using UnityEngine;

public static partial class Scenes
{
	public const string kInitial = "Initial";
	// EZ GUI layers: scene controls, and modal screens with their own camera
	public const int kUILayer = 8;
	public const int kModalLayer = 9;

	/// <summary>
	/// Starts the game as the Unity player does: a clean world, every scene registered, then the
	/// first scene loaded (its objects wake up at the end of the first frame).
	/// </summary>
	public static void Boot()
	{
		Host.Reset();
		Host.RegisterScene(kInitial, BuildInitial);
		Host.RegisterScene(GameScene.kCreatePlayer, BuildCreatePlayer);
		Host.RegisterScene(GameScene.kHome, BuildHome);
		Host.RegisterScene(GameScene.kPrologue, delegate { SceneCamera("Prologue"); });
		Host.RegisterScene(GameScene.kBattleScene, BuildBattleScene);
		Host.RegisterScene(GameScene.kMirrorWorld, BuildMirrorWorld);
		Host.RegisterScene(GameScene.kFriend, BuildFriends);
		Host.RegisterScene(GameScene.kPurchase, BuildPurchase);
		Application.LoadLevel(kInitial);
		Host.Frame();
	}

	static void BuildInitial()
	{
		GameObject p = Host.Prefab("GO");
		p.AddComponent<GameMain>();
		p.AddComponent<GO>();
		Fill(p.AddComponent<SpellDatabase>());
		Fill(p.AddComponent<ItemDatabase>());
		Fill(p.AddComponent<GemDatabase>());
		Fill(p.AddComponent<MonsterDatabase>());
		Fill(p.AddComponent<PlayerTemplate>());
		p.AddComponent<Language>();
		p.AddComponent<UIManager>();
		p.AddComponent<PlayerNetwork>();

		SoundManager sound = p.AddComponent<SoundManager>();
		sound.titleBGM = Art<AudioClip>("Sound/Title");
		sound.homeBGM = Art<AudioClip>("Sound/Home");
		sound.mirrorWorldBGM = Art<AudioClip>("Sound/MirrorWorld");
		sound.mapBGM = Art<AudioClip>("Sound/Map");

		PlayerManager pm = p.AddComponent<PlayerManager>();
		pm.PlayerObject = PlayerPrefab();
		pm.MonsterObject = MonsterPrefab("Monster");
		pm.HumanMonsterObject = MonsterPrefab("HumanMonster");
		pm.PetObject = MonsterPrefab("Pet");

		GlobalUI ui = p.AddComponent<GlobalUI>();
		ui.defaultFont = Art<Font>("Font/Default");
		ui.transparentMat = Art<Material>("Materials/Transparent");
		ui.loadingIndicator = Host.Prefab("LoadingIndicator");
		ui.levelUpObj = LevelUpPrefab();
		ui.commonMsgBox = MsgBox<CommonMsgBox>("CommonMsgBox");
		ui.commonMsgBoxWithoutClose = MsgBox<CommonMsgBoxWithoutClose>("CommonMsgBoxWithoutClose", false);
		ui.purchaseConfirmMsgBox = MsgBox<PurchaseConfirmMsgBox>("PurchaseConfirmMsgBox");
		PurchaseConfirmMsgBox purchase = ui.purchaseConfirmMsgBox.GetComponent<PurchaseConfirmMsgBox>();
		purchase.currencyIcon = Icon(ui.purchaseConfirmMsgBox, "CurrencyIcon", "GOLD", "CRYSTAL");
		purchase.countLabel = Add<SpriteText>(ui.purchaseConfirmMsgBox, "Count");
		ui.notEnoughMsgBox = MsgBox<NotEnoughMsgBox>("NotEnoughMsgBox");
		NotEnoughMsgBox notEnough = ui.notEnoughMsgBox.GetComponent<NotEnoughMsgBox>();
		notEnough.icon = Icon(ui.notEnoughMsgBox, "Icon", "Gold", "Crystal", "Energy", "Stamina");
		notEnough.countLabel = Add<SpriteText>(ui.notEnoughMsgBox, "Count");
		ui.commonMsgBox2 = MsgBox2<CommonMsgBox2>("CommonMsgBox2");
		ui.notEnoughMsgBox2 = MsgBox2<NotEnoughMsgBox2>("NotEnoughMsgBox2");
		NotEnoughMsgBox2 notEnough2 = ui.notEnoughMsgBox2.GetComponent<NotEnoughMsgBox2>();
		notEnough2.icon = Icon(ui.notEnoughMsgBox2, "Icon", "Gold", "Crystal", "Energy", "Stamina");
		notEnough2.countLabel = Add<SpriteText>(ui.notEnoughMsgBox2, "Count");
		ui.rewardMsgBox = MsgBox<RewardMsgBox>("RewardMsgBox");
		// it opens scaled up from nothing, at once (Move_In) or after a delay (Move_In_Delay)
		ui.rewardMsgBox.transform.localScale = Vector3.zero;
		Tween(ui.rewardMsgBox, "Move_In", iTweenEvent.TweenType.ScaleTo, Vector3.one, 0);
		Tween(ui.rewardMsgBox, "Move_In_Delay", iTweenEvent.TweenType.ScaleTo, Vector3.one, 1);
		RewardMsgBox reward = ui.rewardMsgBox.GetComponent<RewardMsgBox>();
		reward.rewardIcons = new UIStateToggleBtn[3];
		reward.rewardCounts = new SpriteText[3];
		for (int i = 0; i < 3; i++)
		{
			reward.rewardIcons[i] = Icon(ui.rewardMsgBox, "RewardIcon" + i, "Gold", "Crystal", "Exp");
			reward.rewardCounts[i] = Add<SpriteText>(ui.rewardMsgBox, "RewardCount" + i);
		}
		ui.helpMsgBox = Keyed(MsgBox<CommonMsgBox>("HelpMsgBox"), null, "LOC_MSG_OK");

		Load(p);
		SceneCamera(kInitial);
	}

	static void BuildCreatePlayer()
	{
		GameObject p = Host.Prefab("CreatePlayerUI");
		p.layer = kUILayer;
		CreatePlayerUI ui = p.AddComponent<CreatePlayerUI>();
		ui.confirmButton = Add<UIButton>(p, "Confirm");
		ui.maleButton = Add<UIRadioBtn>(p, "Male");
		ui.femaleButton = Add<UIRadioBtn>(p, "Female");
		Load(p);
		SceneCamera(GameScene.kCreatePlayer);
	}

	static void BuildHome()
	{
		Load(Host.Prefab("Home")).AddComponent<Home>();
		SceneCamera(GameScene.kHome);
	}

	#region Building blocks

	/// <summary>
	/// Makes the scene object from its built-up prefab, so every Awake sees its fields set.
	/// </summary>
	public static GameObject Load(GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		go.name = prefab.name;
		return go;
	}

	/// <summary>
	/// The scene's EZ GUI camera: the only one UIManager lists, for the scene's UI layer.
	/// </summary>
	public static Camera SceneCamera(string scene)
	{
		GameObject go = new GameObject(scene + " Camera");
		go.layer = kUILayer;
		Camera cam = go.AddComponent<Camera>();
		UIManager.instance.uiCameras = new EZCameraSettings[0];
		UIManager.instance.AddCamera(cam, 1 << kUILayer);
		return cam;
	}

	public static GameObject Node(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.layer = parent.layer;
		return go;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Node(parent, name).AddComponent<T>();
	}

	public static T Art<T>(string path) where T : UnityEngine.Object
	{
		return Resources.Load(path, typeof(T)) as T;
	}

	static void Fill(Component c)
	{
		TextAsset data = Resources.Load("Data/" + c.GetType().Name) as TextAsset;
		JsonUtility.FromJsonOverwrite(data.text, c);
	}

	static GameObject CharacterPrefab(string name)
	{
		GameObject p = Host.Prefab(name);
		GameObject total = Node(Node(p, "Character"), "CharacterTotal");
		MeshRenderer r = total.AddComponent<MeshRenderer>();
		Material[] materials = new Material[(int)PlayerRenderer.MaterialIndex.IndexCount];
		for (int i = 0; i < materials.Length; i++)
		{
			materials[i] = Art<Material>("Materials/" + name + "_" + (PlayerRenderer.MaterialIndex)i);
		}
		r.materials = materials;
		Animation anim = total.AddComponent<Animation>();
		anim.clip = Art<AnimationClip>("Anim/" + name + "_Idle");
		for (int i = 1; i <= 3; i++)
		{
			Node(total, "FX_EquipCystalItem" + i);
		}
		return p;
	}

	static GameObject PlayerPrefab()
	{
		GameObject p = Host.Prefab("Player");
		p.AddComponent<Player>();
		PlayerRenderer r = p.AddComponent<PlayerRenderer>();
		r.characterMale = CharacterPrefab("CharacterMale");
		r.characterFemale = CharacterPrefab("CharacterFemale");
		return p;
	}

	static GameObject MonsterPrefab(string name)
	{
		GameObject p = Host.Prefab(name);
		p.AddComponent<MonsterBehaviour>();
		GameObject body = Node(p, "Body");
		body.AddComponent<MeshRenderer>();
		body.AddComponent<Animation>().clip = Art<AnimationClip>("Anim/" + name + "_Idle");
		return p;
	}

	/// <summary>
	/// A modal screen's root: on the modal layer, with its own camera as uiCamera.
	/// </summary>
	static T Modal<T>(string name, out GameObject p) where T : ModelUI
	{
		p = Host.Prefab(name);
		p.layer = kModalLayer;
		T ui = p.AddComponent<T>();
		ui.uiCamera = Add<Camera>(p, "Camera");
		return ui;
	}

	/// <summary>
	/// An icon: a toggle whose states are the icon's pictures.
	/// </summary>
	public static UIStateToggleBtn Icon(GameObject parent, string name, params string[] states)
	{
		UIStateToggleBtn icon = Add<UIStateToggleBtn>(parent, name);
		icon.states = states;
		return icon;
	}

	static LocalLabel Label(GameObject parent, string name)
	{
		return Add<LocalLabel>(parent, name);
	}

	static GameObject MsgBox<T>(string name, bool closable = true) where T : CommonMsgBox
	{
		GameObject p;
		T box = Modal<T>(name, out p);
		box.messageLabel = Label(p, "Message");
		box.okButton = Add<UIButton>(p, "OK");
		box.okLabel = Label(p, "OKLabel");
		if (closable)
		{
			box.closeButton = Add<UIButton>(p, "Close");
		}
		return p;
	}

	/// <summary>
	/// A box opened without Show: its labels carry their keys, as the inspector sets them.
	/// </summary>
	static GameObject Keyed(GameObject p, string message, string ok)
	{
		CommonMsgBox box = p.GetComponent<CommonMsgBox>();
		box.messageLabel.stringKey = message;
		box.okLabel.stringKey = ok;
		return p;
	}

	/// <summary>
	/// A tween event the code fires by name: a scale or local position reached in half a second.
	/// </summary>
	static void Tween(GameObject p, string name, iTweenEvent.TweenType type, Vector3 target, float delay)
	{
		iTweenEvent e = p.AddComponent<iTweenEvent>();
		e.tweenName = name;
		e.type = type;
		e.target = target;
		e.time = 0.5f;
		e.delay = delay;
	}

	static GameObject MsgBox2<T>(string name) where T : CommonMsgBox2
	{
		GameObject p;
		T box = Modal<T>(name, out p);
		box.messageLabel = Label(p, "Message");
		box.button1 = Add<UIButton>(p, "Button1");
		box.button1Label = Label(p, "Button1Label");
		box.button2 = Add<UIButton>(p, "Button2");
		box.button2Label = Label(p, "Button2Label");
		box.closeButton = Add<UIButton>(p, "Close");
		return p;
	}

	/// <summary>
	/// LevelUpUI's buttons reach it only through the inspector's method wiring.
	/// </summary>
	static GameObject LevelUpPrefab()
	{
		GameObject p;
		LevelUpUI ui = Modal<LevelUpUI>("LevelUp", out p);
		UIButton close = Add<UIButton>(p, "Close");
		close.scriptWithMethodToInvoke = ui;
		close.methodToInvoke = "OnTapClose";
		UIButton share = Add<UIButton>(p, "Share");
		share.scriptWithMethodToInvoke = ui;
		share.methodToInvoke = "RewardPlayer";
		return p;
	}

	#endregion
}
