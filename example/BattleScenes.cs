// The battle side's scenes: BattleScene (BattleManager with its spot screen prefab) and MirrorWorld,
// where a matched opponent's duel screen (BattleVSUI) opens.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// the spot screen's player info bar has its own layer and camera
	public const int kBarLayer = 10;

	static void BuildBattleScene()
	{
		GameObject p = Host.Prefab("BattleManager");
		BattleManager bm = p.AddComponent<BattleManager>();
		PlayerElements elements = p.AddComponent<PlayerElements>();
		// one chain effect an element, in Spell.Element order
		elements.chainEffects = new GameObject[4];
		for (int i = 0; i < elements.chainEffects.Length; i++)
		{
			elements.chainEffects[i] = Art<GameObject>("FX/Chain_" + (Spell.Element)i);
		}
		bm.spotUIObject = SpotPrefab();
		Load(p);
		SceneCamera(GameScene.kBattleScene);
	}

	static void BuildMirrorWorld()
	{
		SceneCamera(GameScene.kMirrorWorld);
	}

	static GameObject SpotPrefab()
	{
		GameObject p = Host.Prefab("BattleSelectUI");
		p.layer = kUILayer;
		BattleSelectUI ui = p.AddComponent<BattleSelectUI>();
		ui.spotCamera = Add<Camera>(p, "SpotCamera");
		GameObject bar = Node(p, "PlayerInfoBar");
		bar.layer = kBarLayer;
		ui.playerInfoBar = bar;
		ui.barCamera = Add<Camera>(bar, "BarCamera");
		ui.hpItemCountLabel = Add<SpriteText>(bar, "HPItemCount");
		ui.crystalCountLabel = Add<SpriteText>(bar, "CrystalCount");
		ui.buffItems = new UIStateToggleBtn[4];
		for (int i = 0; i < ui.buffItems.Length; i++)
		{
			ui.buffItems[i] = Icon(bar, "Buff" + i, "Dmg Buff", "Armor Buff", "HP Buff", "EXP Buff");
			ui.buffItems[i].Hide(true);
		}
		ui.bgm = p.AddComponent<AudioSource>();
		ui.background = Add<UIButton>(p, "Background");
		ui.quitSpotButton = Add<UIButton>(p, "QuitSpot");
		ui.modelPosition = Node(p, "ModelPosition").transform;
		ui.modelObjectRes = new[] { "Models/Spot0", "Models/Spot1" };
		ui.unitButtons = Buttons(p, "Unit", 6);
		ui.bossButtons = Buttons(p, "Boss", 2);

		GameObject treasure = Host.Prefab("TreasureBox");
		treasure.layer = kUILayer;
		TreasureBoxUI box = treasure.AddComponent<TreasureBoxUI>();
		box.icon = Icon(treasure, "Icon", System.Enum.GetNames(typeof(TreasureType)));
		box.amountLabel = Add<SpriteText>(treasure, "Amount");
		ui.treasureObject = treasure;

		GameObject info;
		BattleMonsterInfoUI mi = Modal<BattleMonsterInfoUI>("BattleMonsterInfo", out info);
		Wire<UIButton>(mi, info);
		mi.levelLabel = Add<SpriteText>(info, "Level");
		mi.bossMark = Node(info, "BossMark");
		ui.monsterInfoObject = info;

		ui.hpButtonObject = Host.Prefab("HPButton");
		ui.hpButtonObject.layer = kUILayer;
		ui.hpButtonObject.AddComponent<UIButton>();
		return p;
	}

	static UIButton[] Buttons(GameObject parent, string name, int count)
	{
		UIButton[] buttons = new UIButton[count];
		for (int i = 0; i < count; i++)
		{
			buttons[i] = Add<UIButton>(parent, name + i);
			buttons[i].Hide(true);
		}
		return buttons;
	}

	/// <summary>
	/// The duel screen MirrorWorld opens for a matched opponent; its opener sets enemy and
	/// returnScene before its Start.
	/// </summary>
	public static GameObject BattleVSPrefab()
	{
		GameObject p;
		BattleVSUI ui = Modal<BattleVSUI>("BattleVS", out p);
		Wire<SpriteText>(ui, p);
		Wire<TextMesh>(ui, p);
		Wire<UIButton>(ui, p);
		ui.avatarPortrait = Portrait(p, "AvatarPortrait");
		ui.enemyPortrait = Portrait(p, "EnemyPortrait");
		// closed, it moves down off the screen
		Tween(p, "Move_Out", iTweenEvent.TweenType.MoveTo, new Vector3(0, -Screen.height, 0), 0);
		return p;
	}

	// a friend's face, hair and hat, drawn by one renderer
	static FriendsPortrait Portrait(GameObject parent, string name)
	{
		FriendsPortrait portrait = Add<FriendsPortrait>(parent, name);
		portrait.gameObject.AddComponent<MeshRenderer>();
		return portrait;
	}

	/// <summary>
	/// Sets each public T field of ui to a child named after the field, as the inspector links them.
	/// </summary>
	static void Wire<T>(MonoBehaviour ui, GameObject p) where T : Component
	{
		foreach (FieldInfo f in ui.GetType().GetFields())
		{
			if (f.FieldType == typeof(T))
			{
				f.SetValue(ui, Add<T>(p, f.Name));
			}
		}
	}
}
