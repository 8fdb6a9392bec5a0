/*
 * Runs the character-creation screen. Start wires the confirm button and the two gender radio
 * buttons, and the tap handlers record the chosen gender in m_Gender. Confirming reads that field
 * and builds a new player record with starting values. It then registers the starter pet, creates
 * and hides the local player and its pet, grants the starting gems, saves, and loads the prologue
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;
using WWData;

public class CreatePlayerUI : MonoBehaviour
{
    public UIButton confirmButton;
    public UIRadioBtn maleButton;
    public UIRadioBtn femaleButton;

    /// <summary>
    /// Starts at the enum's default value, so confirming before any gender tap uses that default.
    /// </summary>
    private PlayerGender m_Gender;

    // Use this for initialization
    void Start()
    {
        confirmButton.SetValueChangedDelegate(OnCreatePlayer);
        maleButton.SetInputDelegate(OnTapMale);
        femaleButton.SetInputDelegate(OnTapFemale);
        GameEventMgr.Fire(GameEventType.PLAY_BGM);
    }

    private void OnCreatePlayer(IUIObject uo)
    {
        GemDatabase gemDb = GO.Get<GemDatabase>();

        // The same starter pet id is stored as currentPet below.
        PetMgr.AddPet(PlayerDefault.kInitialPet);

        PlayerUnitedData player = new PlayerUnitedData();
        player.udid = Device.udid;
        player.level = 1;
        player.gender = m_Gender;
        player.victoryBattleCount = 0;
        player.totalBattleCount = 0;
        player.currentPet = PlayerDefault.kInitialPet;
        player.petBoostLevel = 0;
        player.wizardPoint = 0;
		player.showHat = true;
        player.victoryBattleCount = 0;
        player.totalBattleCount = 0;
        player.wpRank = 0;
        player.gold = PlayerDefault.kPlayerDefaultGold;
        player.crystal = 0;
        player.energy = PlayerManager.kMaxEnergy;
        player.stamina = PlayerManager.kMaxStamina;
        player.huntChance = 0;
        // Builds a new list from SpecialItem.initialCounts, so later changes to this player's
        // counts don't alter the shared initial values.
        player.specialItemCounts = new List<int>(SpecialItem.initialCounts);
        player.battleBoostItems = new List<IntValuePair>();

        PlayerManager pm = GO.Get<PlayerManager>();
        pm.CreateLocalPlayer(player);
        pm.localPlayer.SetVisible(false);
        pm.localPlayer.pet.SetVisible(false);

        // localPlayer exists only after CreateLocalPlayer, so the gems must be granted after it:
        // four of id 2 and one of id 7.
        pm.localPlayer.AddGem(gemDb.GetById(2));
        pm.localPlayer.AddGem(gemDb.GetById(2));
        pm.localPlayer.AddGem(gemDb.GetById(2));
        pm.localPlayer.AddGem(gemDb.GetById(2));
        pm.localPlayer.AddGem(gemDb.GetById(7));

        // Saving happens after the gems are added and before the scene is replaced.
        pm.SavePlayerData();

        LoadingThread.LoadLevelSync(GameScene.kPrologue);
    }

    private void OnTapMale(ref POINTER_INFO ptr)
    {
        // Other pointer events on the button leave the gender unchanged.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            m_Gender = PlayerGender.MALE;
        }
    }

    private void OnTapFemale(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            m_Gender = PlayerGender.FEMALE;
        }
    }
}
