/*
 * Runs a battle scene and carries its setup across scene loads in static fields. BattleStart
 * records the battle type and return scene, then loads the battle scene, where Start reads that
 * type. PVE shows the spot selection UI and waits for FightMonster; any other type builds elements
 * for the enemy as a player. Battle progress arrives through game events: BATTLE_START and
 * BATTLE_END toggle isBattling, update counters and clean up. BattleEnd and QuitSpot leave for the
 * stored return scene, or Home when none was given.
 */
using UnityEngine;

public class BattleManager : MonoBehaviour
{	
	public GameObject spotUIObject;
	
	/// <summary>
	/// True from BATTLE_START until BATTLE_END, as set in OnEvent.
	/// </summary>
	public static bool isBattling = false;
	public static bool lastBattleWin = false;
	public static bool isBossBattle = false;
	
	public static Creature enemy;
	
	private static BattleType ms_Type;
	public static BattleType type{ get { return ms_Type; } }

	public static int battleScene = -1;
	
	private static float ms_DamageBonus = 0;
	private static int ms_BattleScene;
	
	private static string ms_ReturnScene;
	private static bool ms_LastBattleResult;
	
	private MapMonster m_CurrentMonster;
	
	private PlayerElements m_PlayerElements;
	public PlayerElements playerElements{ get { return m_PlayerElements; }}
	
	private PlayerElements m_AIElements;
	public PlayerElements aiElements { get { return m_AIElements; }}
	
	private PlayerManager m_PlayerMgr;
	private BattleSelectUI m_BattleSelectUI;
	
	private bool m_Started = false;
	
	public static void BattleStart(BattleType battleType,string returnScene = null,int scene = -1)
	{	
		ms_Type = battleType;
		ms_ReturnScene = returnScene;
		battleScene = scene;
		
		LoadingThread.LoadLevelSync(GameScene.kBattleScene);
	}
	
	public static void BattleEnd()
	{
		if(string.IsNullOrEmpty(ms_ReturnScene)){
			LoadingThread.LoadLevelSync(GameScene.kHome);
		} else {
			
			LoadingThread.LoadLevelSync(ms_ReturnScene);
		}
	}
	
	public void Start()
	{
		// The flag limits the setup to one run even if Start is called again.
		if(!m_Started){
			m_Started = true;
			GameEventMgr.Fire(GameEventType.STOP_BGM);
		
			m_PlayerMgr = GO.Get<PlayerManager>();
		
			GameObject elementsContainer = new GameObject("PlayerElements");
			m_PlayerElements = GetComponent<PlayerElements>();
			m_PlayerElements.player = m_PlayerMgr.localPlayer;
		
			if(type == BattleType.PVE){
				m_BattleSelectUI = (Instantiate(spotUIObject) as GameObject).GetComponent<BattleSelectUI>();
				m_BattleSelectUI.Show();
			} else {
				isBossBattle = false;
				elementsContainer = new GameObject("AIElements");
				m_AIElements = elementsContainer.AddComponent<PlayerElements>();
				// Expects enemy to have been assigned before this scene loaded.
				m_AIElements.player = enemy as Player;
			}
		
			GameEventMgr.Fire(GameEventType.LEVEL_DID_LOAD,"levelName",GameScene.kBattleScene);
		}
	}
	
	public void FightMonster(MapMonster mon){
		m_CurrentMonster = mon;
		isBossBattle = m_CurrentMonster.boss;
		
		//延迟1s
		Invoke("DoFightMonster",1f);
	}
	
	private void DoFightMonster(){
		MonsterBehaviour mb = m_PlayerMgr.CreateMonster(m_CurrentMonster.id,m_CurrentMonster.level,false);
		mb.SetVisible(false);
		
		ms_Type = BattleType.PVE;
		enemy = mb;
		
		// Attributes are initialized before BATTLE_START fires, so handlers of that event see
		// them.
		enemy.InitializeAttributes();
		
		GameEventMgr.Fire(GameEventType.BATTLE_START);
		m_BattleSelectUI.Hide();
	}
	
	public void QuitSpot()
	{
		m_PlayerMgr.localPlayer.ConsumeBattleBoostItemOnce();
		m_PlayerMgr.SavePlayerData();
		m_PlayerMgr.localPlayer.InitializeAttributes();
		m_PlayerMgr.localPlayer.pet.PlayIdleAnim();
		MapManager.fromFrontMap = false;
		BattleEnd();
	}
	
	public void MapBattleEnd(){
		if(lastBattleWin){
			// Only a won fight marks the monster used; after a loss m_CurrentMonster keeps
			// pointing at it.
			m_CurrentMonster.used = true;
			m_CurrentMonster = null;
		}
		m_BattleSelectUI.Show();
	}
	
	private void OnEnable(){
		GameEventMgr.RegisterHandler(OnEvent);
	}
	
	private void OnDisable()
	{
		GameEventMgr.RemoveHandler(OnEvent);
	}
	
	private bool OnEvent(GameEvent evt){
		if(evt.type == GameEventType.BATTLE_START){
			isBattling = true;
		}
		if(evt.type == GameEventType.BATTLE_END)
		{
			isBattling = false;
			if(type == BattleType.PVP){
				aiElements.ResetElements();
				
				if(lastBattleWin){
					m_PlayerMgr.localPlayer.victoryBattleCount++;
				}
				m_PlayerMgr.localPlayer.totalBattleCount++;
				
				m_PlayerMgr.localPlayer.InitializeAttributes();
				m_PlayerMgr.localPlayer.pet.PlayIdleAnim();
			} else {
				// A PVE loss leaves the spot through QuitSpot, and the rest of this handler still
				// runs after that call returns.
				if(m_PlayerMgr.localPlayer.health <= 0){
					QuitSpot();
					MapManager.spotBattleLose = true;
				}
			}
			
			enemy.Destory();
			playerElements.ResetElements();
			
			m_PlayerMgr.SavePlayerData();
		}
		return true;
	}
}
