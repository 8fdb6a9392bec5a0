/*
 * Keeps the shared UI assets and builds the common pop-ups. Each Show method instantiates a
 * prefab, sets fields on its component and calls its Show with message and button keys plus an
 * optional callback. No reference to the box is kept, so the box handles its own lifetime. The
 * static helpers reach the instance through GO.Get. They send network errors either to an update
 * prompt or to a generic error box. ShowIndicator and HideIndicator lock and unlock both Touchable
 * objects and UIManager input around the platform activity spinner.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalUI : MonoBehaviour
{
    public Font defaultFont;
    /// <summary>
    /// FriendsPortrait uses this for empty or hidden portrait slots.
    /// </summary>
    public Material transparentMat;
    public GameObject loadingIndicator;
    public GameObject levelUpObj;
    public GameObject commonMsgBox;
    public GameObject commonMsgBox2;
    public GameObject commonMsgBoxWithoutClose;
    public GameObject purchaseConfirmMsgBox;
    public GameObject notEnoughMsgBox;
    public GameObject notEnoughMsgBox2;
    public GameObject rewardMsgBox;
    public GameObject helpMsgBox;

    public void ShowMoneyNotEnough(string msgText)
    {
        // Only a true result loads the purchase scene; false just lets the box close.
        ShowMsgBox(msgText, "LOC_MSG_PURCHASE", delegate(bool ok) {
            if (ok)
            {
                LoadingThread.LoadLevelSync(GameScene.kPurchase);
            }
        });
    }

    /// <summary>
    /// The button label defaults to LOC_MSG_OK and cb may be null.
    /// </summary>
    public void ShowMsgBox(string msgText, string okText = "LOC_MSG_OK", MessageBoxCallback cb = null)
    {
        GameObject obj = Instantiate(commonMsgBox) as GameObject;
        CommonMsgBox msgBox = obj.GetComponent<CommonMsgBox>();
        msgBox.Show(msgText, okText, cb);
    }

    public void ShowMsgBox2(string msgTxt, string btn1Txt, string btn2Txt, MessageBoxCallback2 cb)
    {
        GameObject obj = Instantiate(commonMsgBox2) as GameObject;
        CommonMsgBox2 msgBox = obj.GetComponent<CommonMsgBox2>();
        msgBox.Show(msgTxt, btn1Txt, btn2Txt, cb);
    }

    public void ShowHelpMsgBox(string msgTxt)
    {
        GameObject obj = Instantiate(helpMsgBox) as GameObject;
        CommonMsgBox msgBox = obj.GetComponent<CommonMsgBox>();
        // Sets the label key directly and does not call Show, so no button text or callback is
        // configured.
        msgBox.messageLabel.SetKey(msgTxt);
    }

    public void ShowMsgBoxWithoutClose(string msgText, string okText = "LOC_MSG_OK", MessageBoxCallback cb = null, bool destroyWhenClose = false)
    {
        GameObject obj = Instantiate(commonMsgBoxWithoutClose) as GameObject;
        CommonMsgBoxWithoutClose msgBox = obj.GetComponent<CommonMsgBoxWithoutClose>();
        // Set before Show so the flag is already in place when Show runs.
        msgBox.destroyWhenClose = destroyWhenClose;
        msgBox.Show(msgText, okText, cb);
    }

    public void ShowPurchaseConfirmMsgBox(Item.Currency cur, int count, string msgText, string okText = "LOC_MSG_OK", MessageBoxCallback cb = null)
    {
        GameObject obj = Instantiate(purchaseConfirmMsgBox) as GameObject;
        PurchaseConfirmMsgBox msgBox = obj.GetComponent<PurchaseConfirmMsgBox>();
        // Currency and amount are set before Show so the box has them when it displays.
        msgBox.currency = cur;
        msgBox.count = count;
        msgBox.Show(msgText, okText, cb);
    }

    public void ShowNotEnoughMsgBox(string type, int count, string msgText, string okText, MessageBoxCallback cb)
    {
        GameObject obj = Instantiate(notEnoughMsgBox) as GameObject;
        NotEnoughMsgBox msgBox = obj.GetComponent<NotEnoughMsgBox>();
        msgBox.iconType = type;
        msgBox.count = count;
        msgBox.Show(msgText, okText, cb);
    }

    public void ShowNotEnoughMsgBox2(string type, int count, string msgText, string btn1Txt, string btn2Txt, MessageBoxCallback2 cb)
    {
        GameObject obj = Instantiate(notEnoughMsgBox2) as GameObject;
        NotEnoughMsgBox2 msgBox = obj.GetComponent<NotEnoughMsgBox2>();
        msgBox.iconType = type;
        msgBox.count = count;
        msgBox.Show(msgText, btn1Txt, btn2Txt, cb);
    }

    public void ShowRewardMsgBox(string msgText, List<RewardItem> rewards, bool delayAnim, MessageBoxCallback cb = null)
    {
        GameObject obj = Instantiate(rewardMsgBox) as GameObject;
        RewardMsgBox msgBox = obj.GetComponent<RewardMsgBox>();
        msgBox.rewards = rewards;
        msgBox.Show(msgText, "LOC_MSG_OK", cb);
        // Chooses which entry tween plays; it is fired after Show has filled the box.
        if (delayAnim)
        {
            Utility.FireTweenEvent(obj, "Move_In_Delay");
        }
        else
        {
            Utility.FireTweenEvent(obj, "Move_In");
        }
    }

    /// <summary>
    /// Spawns the level-up pop-up unconditionally and passes a callback; CheckLevelUp only spawns
    /// it when the manager's levelUpNotif flag is set, and passes no callback.
    /// </summary>
    public void ShowLevelUp(MessageBoxCallback cb = null)
    {
        GameObject obj = Instantiate(levelUpObj) as GameObject;
        LevelUpUI ui = obj.GetComponent<LevelUpUI>();
        ui.callback = cb;
    }

    public void CheckLevelUp()
    {
        if (GO.Get<PlayerManager>().levelUpNotif)
        {
            Instantiate(levelUpObj);
        }
    }

    public static void ShowNetworkError(int errCode)
    {
        // Either the update-needed constant or code 1001 leads to the update prompt; every other
        // code shows the generic network error.
        if (errCode == PlayerNetwork.ERR_CLIENT_NEED_UPDATE || errCode == 1001)
        {
            ShowNeedUpdate();
        }
        else
        {
            GO.Get<GlobalUI>().ShowMsgBox("LOC_MSG_NETWORK_ERROR");
        }
    }

    public static void ShowNeedUpdate()
    {
        // The box has no close button, and its callback opens the market page whatever the result.
        GO.Get<GlobalUI>().ShowMsgBoxWithoutClose("LOC_MSG_VERSION_LOW", "LOC_MSG_BUTTON_DOWNLOAD_NOW", delegate(bool ok)
        {
            Device.OpenAppInMarket();
        });
        // Set as soon as the prompt is shown, not when its button is tapped.
        GameUpdate.updatePromt = true;
    }

    public void ShowIndicator(string msg = "")
    {
        // Must be paired with HideIndicator, which reverses all three steps.
        Handheld.StartActivityIndicator();
        Touchable.LockAll();
        // UIManager input is only locked when a UIManager exists; Touchable is locked regardless.
        if (UIManager.Exists())
        {
            UIManager.instance.LockInput();
        }
    }

    public void HideIndicator()
    {
        Handheld.StopActivityIndicator();
        Touchable.UnlockAll();
        if (UIManager.Exists())
        {
            UIManager.instance.UnlockInput();
        }
    }
}
