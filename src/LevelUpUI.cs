/*
 * Runs the level-up pop-up on top of ModelUI's input lock, which it takes while enabled unless a
 * Tutorial object exists. Start clears the level-up flag, refills energy, saves, sets a persisted
 * flag and fires a player-info update event. OnTapClose calls the callback with false and destroys
 * the pop-up. RewardPlayer grants 100 gold and shows a reward box whose callback forwards false to
 * this callback, then destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpUI : ModelUI
{
    private PlayerManager m_PlayerMgr;

    public MessageBoxCallback callback { get; set; }

    void OnEnable()
    {
        if (GO.Get<Tutorial>() == null)
        {
            LockInput();
        }
    }

    /// <summary>
    /// Destroying the active pop-up triggers OnDisable, which restores the cached input cameras.
    /// </summary>
    void OnDisable()
    {
        if (GO.Get<Tutorial>() == null)
        {
            UnlockInput();
        }
    }

    // Use this for initialization
    void Start()
    {
        m_PlayerMgr = GO.Get<PlayerManager>();
        // Clearing the flag here keeps CheckLevelUp from spawning another pop-up.
        m_PlayerMgr.levelUpNotif = false;
        m_PlayerMgr.RefullEnergy();
        m_PlayerMgr.SavePlayerData();

        PersistValue.SetBool("NEED_UPATE", true);
        GameEventMgr.Fire(GameEventType.GUI_PLAYER_INFO_UPDATE);
    }

    void OnTapClose()
    {
        if (callback != null)
        {
            callback(false);
        }
        Destroy(gameObject);
    }

    void RewardPlayer()
    {
        List<RewardItem> rewards = new List<RewardItem>();
        rewards.Add(new RewardItem(){ type = RewardItem.Type.Gold, count = 100 });
        Rewards.RewardPlayer(rewards);

        GO.Get<GlobalUI>().ShowRewardMsgBox("LOC_MSG_SHARE_SUCCESSFULLY", rewards, false, delegate(bool ok) {
            if (callback != null)
            {
                callback(false);
            }
        });

        GameEventMgr.Fire(GameEventType.GUI_PLAYER_INFO_UPDATE);
        Destroy(gameObject);
    }
}
