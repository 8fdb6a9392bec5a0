/*
 * Sends player requests to a game server over HTTP from Unity coroutines and turns the replies
 * into game data objects. Each public static method starts a coroutine on the single instance
 * stored in Awake. That coroutine fills an MObject with an action code and fields; PrepareMessage
 * adds the version and app id and serializes it to JSON; SendMessage encrypts it, posts it, waits
 * up to thirty seconds and decrypts the reply. The reply's "error" and "result" fields reach a
 * per-request anonymous delegate, which converts the result and calls the caller's typed callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class PlayerNetwork : MonoBehaviour
{
#region Error Code
    /// <summary>
    /// Error codes passed to every callback. ERR_NONE means success; values read from the server's
    /// "error" field pass through unchanged, so callbacks may also see codes not listed here.
    /// </summary>
    public static readonly int ERR_NONE = 0;
    public static readonly int ERR_UNKOWN = 1;
    public static readonly int ERR_CONNECT_ERROR = 2;
    public static readonly int ERR_PARSE_ERROR = 3;
    public static readonly int ERR_CLIENT_NEED_UPDATE = 1100;
#endregion

#region Action Name
    private const string kNewPlayerAction           = "10007"; //new account id
    private const string kQueryPlayerAction         = "10009"; //query the player data (self, other)
    private const string kMatchPlayerAction         = "10006"; //match a player with similar wizard level
    private const string kUpdatePlayerAction        = "10011"; //update the player with new items and spells
    private const string kMyFriendsAction           = "10003"; //check the 2 ways friends;
    private const string kFriendAddAction           = "10001"; //send friend request;
    private const string kFriendRemoveAction        = "10004"; //remove a friend;
    private const string kFriendRequestListAction   = "10005"; //check the friends request;
    private const string kRankListAction            = "10010"; //check the wizard rank;
    private const string kCheckCrystalAction        = "10000"; //check the crystal apply;
    private const string kVerifyReceiptAction       = "10012"; //verify iap receipt;
    private const string kPlayerGiftListAction      = "10013"; //get player gift list;
    private const string kPlayerReceiveGiftAction   = "10014"; //player receive gift;
    private const string kArenaContestInfoAction    = ""; //get arena contest
    private const string kArenaContestReportAction  = ""; //report arena result
#endregion

    /// <summary>
    /// Internal callback from SendMessage. response is the reply's "result" value, or null on a
    /// connect or parse failure, and error is one of the codes above or the server's own code.
    /// </summary>
    private delegate void SendMessageCallback(object response, int error);

    /// <summary>
    /// Seconds SendMessage waits, counted by summing frame times, before it gives up with
    /// ERR_CONNECT_ERROR.
    /// </summary>
    private const float kTimeOutDuration = 30f;
    /// <summary>
    /// Set by Awake, and every public request method starts its coroutine on this instance. A
    /// PlayerNetwork component must therefore have awoken before any call, or the call throws
    /// NullReferenceException; a later instance replaces an earlier one.
    /// </summary>
    private static PlayerNetwork m_Instance = null;

    void Awake()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Returns false only when the platform reports no network path; no request method here checks
    /// it before sending.
    /// </summary>
    public static bool CheckNetworkReachable()
    {
        return(Application.internetReachability != NetworkReachability.NotReachable);
    }

    /// <summary>
    /// Decoded server reply: data holds the "result" value as MiniJSON produced it, and error holds
    /// the numeric "error" field.
    /// </summary>
    class Result
    {
        public object data;
        /// <summary>
        /// Stays ERR_UNKOWN when the reply is not a JSON object or lacks an "error" key, so callers
        /// treat such replies as failures.
        /// </summary>
        public int error = ERR_UNKOWN;

        public static Result FromJson(string json)
        {
            Result result = new Result();
            // A null parse result leaves both defaults in place, while a root that is an array or
            // a scalar makes this cast throw.
            Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(json);
            if (dict != null)
            {
                // Convert.ToInt32 accepts the long or double that MiniJSON produces for numbers,
                // and numeric strings as well.
                if (dict.ContainsKey("error")) result.error = Convert.ToInt32(dict["error"]);
                if (dict.ContainsKey("result")) result.data = dict["result"];
            }
            return result;
        }
    }

    /// <summary>
    /// Changes the caller's MObject by adding version and app_id before serializing, so every
    /// request carries them. The returned plain JSON text is what SendMessage encrypts.
    /// </summary>
    private static string PrepareMessage(MObject msg)
    {
        msg.PutString("version", GameInfo.kClientVersion.ToString());
        msg.PutString("app_id", GameInfo.kAppId);

        return Json.Serialize(msg.GetData());
    }

    /// <summary>
    /// Performs one request and calls a non-null callback once: with the decoded result, with
    /// ERR_PARSE_ERROR when decryption yields nothing, or with ERR_CONNECT_ERROR on an HTTP error
    /// or timeout. When blocking is true, the indicator is shown and input is locked for the wait.
    /// </summary>
    private static IEnumerator SendMessage(string msg, SendMessageCallback callback, bool blocking = true)
    {
        WWWForm form = new WWWForm();
        // The whole JSON message travels in a single form field named params, after
        // WWEncrypt.Encrypt.
        form.AddField("params", WWEncrypt.Encrypt(msg));

        // Creating the WWW starts the POST at once; the loop below only polls it.
        WWW request = new WWW("http://game-server.example/api.php", form);

        float timeEscape = 0f;
        // Lock and unlock are paired around the wait loop, so input is released before any
        // callback runs. Non-blocking calls skip both.
        if (blocking) NetworkOperation(true);
        // Polls once per frame and adds Time.deltaTime each time, so at 60 fps the limit is about
        // 1800 frames. While the time scale is zero, deltaTime adds nothing and the limit is never
        // reached.
        while (request.isDone == false && request.error == null && timeEscape < kTimeOutDuration) 
        {
            timeEscape += Time.deltaTime;
            yield return null;
        }
        if (blocking) NetworkOperation(false);        

        // isDone false here means the loop ended on timeout, while a non-null error string means
        // the transport itself failed.
        if (request.isDone && request.error == null)
        {            
            // Trimmed so that whitespace around the body does not reach Decrypt.
            string svrRes = request.text.Trim();
            string resMsg = WWEncrypt.Decrypt(svrRes);            
            
            // An empty decryption result is reported as ERR_PARSE_ERROR without attempting JSON
            // parsing.
            if (string.IsNullOrEmpty(resMsg))
            {
                //server parse error
                if (callback != null) callback(null, ERR_PARSE_ERROR);

                Logger.Log("Can't not parse server response:"+svrRes);
            }
            else
            {
                PlayerNetwork.Result result = PlayerNetwork.Result.FromJson(resMsg);
                
                // Server-side failures also arrive here, carrying the server's error code. Every
                // caller decides success by comparing that code with ERR_NONE.
                if (callback != null) callback(result.data, result.error);

                if (result.error != ERR_NONE) Logger.Log(resMsg); 
            }
        }
        else
        {
            //connect error
            if (callback != null) callback(null, ERR_CONNECT_ERROR);

            // The callback has already reported the failure; only the log tells an HTTP error
            // apart from a timeout.
            if (request.isDone) Logger.Log("Http error:"+request.error);
            else 
            {
                // Dispose aborts the request that is still running once the time limit has passed.
                request.Dispose();
                Logger.Log("Http request timeout");
            }            
        }
    }
    
    /// <summary>
    /// Each public method returns the Coroutine, so a caller can yield on it and resume after its
    /// callback has run.
    /// </summary>
    public static Coroutine CreatePlayer(MObject data, CreatePlayerDelegate callback)
    {
        return m_Instance.StartCoroutine(CreatePlayerAsync(data, callback));
    }

    private static IEnumerator CreatePlayerAsync(MObject data, CreatePlayerDelegate callback)
    {
        // The action key is written into the caller's own object, which PrepareMessage also
        // changes.
        data.PutString("action", kNewPlayerAction);

        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(data), delegate(object res, int err)
        {
            if (callback != null)
            {
                if (err == ERR_NONE)
                {            
                    // A successful reply must be an object holding magic_code; its text is what
                    // the caller receives.
                    callback(((Dictionary<string, object>)res)["magic_code"].ToString(), err);
                }
                else  
                {                    
                    callback(null, err);
                }
            }
        }));
    }

    public static Coroutine QueryPlayer(string mc, bool self, string qmc, QueryPlayerDelegate callback)
    {
        return m_Instance.StartCoroutine(QueryPlayerAsync(mc, self, qmc, callback));
    }

    private static IEnumerator QueryPlayerAsync(string mc, bool self, string qmc, QueryPlayerDelegate callback)
    {
        MObject obj = new MObject();

        obj.PutString("action", kQueryPlayerAction);
        obj.PutString("mc", mc);
        obj.PutString("qmc", qmc);
        
        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
        {
            // Unlike CreatePlayerAsync, this method and most below invoke callback without a null
            // check, so callers must supply one.
            if (err == ERR_NONE)
            {
                // A single player record is expected here, and it goes through ToPlayerUnitedData.
                WWData.PlayerUnitedData data = ToPlayerUnitedData((Dictionary<string, object>)res);

                callback(data, err);
            }
            else  
            {                    
                callback(null, err);
            }
        }));
    }


    public static Coroutine MatchPlayer(int level, string mc, MatchPlayerDelegate callback)
    {
        return m_Instance.StartCoroutine(MatchPlayerAsync(level, mc, callback));
    }

    private static IEnumerator MatchPlayerAsync(int level, string mc, MatchPlayerDelegate callback)
    {
        MObject msg = new MObject();

        msg.PutString("action", kMatchPlayerAction);
        msg.PutString("mc", mc);
        // level is sent as a string here, while the arena requests send it as a number through
        // PutInt.
        msg.PutString("level", level.ToString());
        
        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(msg), delegate(object res, int err)
        {
            if (err == ERR_NONE)
            {
                List<WWData.PlayerUnitedData> outp = new List<WWData.PlayerUnitedData>();
                // The result must be a list of player objects, and the array keeps the server's
                // order.
                foreach (Dictionary<string ,object> player in (List<object>)res) 
                {                
                    outp.Add(ToPlayerUnitedData(player));
                }
                callback(outp.ToArray(), err);
            }
            else  
            {                    
                callback(null, err);
            }
        }));
    }

    public static Coroutine UpdatePlayer(MObject data, UpdatePlayerDelegate callback)
    {
        return m_Instance.StartCoroutine(UpdatePlayerAsync(data, callback));
    }

    private static IEnumerator UpdatePlayerAsync(MObject data, UpdatePlayerDelegate callback)
    {        
        data.PutString("action", kUpdatePlayerAction);

        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(data), delegate(object res, int err)
        {
            if (err == ERR_NONE)
            {                
                // A successful reply carries wp_rank, which is passed on as the rank. On failure
                // the callback gets false and rank 0.
                int rank = Convert.ToInt32(((Dictionary<string, object>)res)["wp_rank"]);
                callback(true, rank, err);
            }
            else  
            {                    
                callback(false, 0, err);
            }
        }));
    }

    public static Coroutine FriendAdd(string mc, string[] fmcList, FriendChangeDelegate callback)
    {
        return m_Instance.StartCoroutine(FriendAddOrRemoveAsync(true, mc, fmcList, callback));
    }

    public static Coroutine FriendRemove(string mc, string[] fmcList, FriendChangeDelegate callback)
    {
        return m_Instance.StartCoroutine(FriendAddOrRemoveAsync(false, mc, fmcList, callback));
    }

    private static IEnumerator FriendAddOrRemoveAsync(bool add, string mc, string[] fmcList, FriendChangeDelegate callback)
    {
        MObject obj = new MObject();

        obj.PutString("action", add ? kFriendAddAction : kFriendRemoveAction);
        obj.PutString("mc", mc);
        // The ids are sent as one comma-joined string; for example {"a","b"} becomes "a,b".
        obj.PutString("fmc_list", ToCommaString(fmcList));

        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
        {        
            // Only success or failure is reported; the reply body is not read.
            callback(err == ERR_NONE, err);
        }));
    }

    public static Coroutine FriendRequestList(string mc, FriendListDelegate callback)
    {
        return m_Instance.StartCoroutine(GetFriendListAsync(false, mc, callback));
    }

    public static Coroutine FriendList(string mc, FriendListDelegate callback)
    {
        return m_Instance.StartCoroutine(GetFriendListAsync(true, mc, callback));
    }

    /// <summary>
    /// When mine is true the two-way friend list is requested, otherwise the incoming requests.
    /// Both replies share one record format.
    /// </summary>
    private static IEnumerator GetFriendListAsync(bool mine, string mc, FriendListDelegate callback)
    {
        MObject obj = new MObject();

        obj.PutString("action", mine ? kMyFriendsAction : kFriendRequestListAction);
        obj.PutString("mc", mc);

        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
        {            
            if (err == ERR_NONE)            
            {    
                List<object> data = (List<object>)res;
                
                List<FriendInfo> friends = new List<FriendInfo>();
                
                // A null result is accepted here and gives an empty array rather than null.
                if (data != null)
                {
                    foreach (Dictionary<string, object> friendObj in data)
                    {
                        FriendInfo friend = new FriendInfo();
                        friend.magicCode    = Convert.ToString(friendObj["magic_code"]);
                        friend.nickName     = Convert.ToString(friendObj["name"]);
                        // The integer is cast straight to the enum, so the server's numbering must
                        // match WWData.PlayerGender.
                        friend.gender       = (WWData.PlayerGender) Convert.ToInt32(friendObj["gender"]);
                        friend.level        = Convert.ToInt32(friendObj["level"]);
                        // Any value other than 1, including a missing or null value converted to
                        // 0, means the hat is hidden.
                        friend.showHat      = (Convert.ToInt32(friendObj["show_hat"]) == 1);
                        // A comma-separated id list; for example "3,17" gives [3, 17], and an
                        // empty string gives an empty list.
                        friend.portrait     = ToIntArray(Convert.ToString(friendObj["portrait_item_list"]), ',');
                        
                        friends.Add(friend);
                    }
                }

                callback(friends.ToArray(), err);
            }
            else   
            {                    
                callback(null, err);
            }        
        }));
    }    

    /// <summary>
    /// TopRankList sends top=1 and MyRankList sends top=0; both use the same request and the same
    /// parser.
    /// </summary>
    public static Coroutine TopRankList(string mc, RankListDelegate callback)
            {
        return m_Instance.StartCoroutine(GetRankListAsync(mc, true, callback));
    }
    
    public static Coroutine MyRankList(string mc, RankListDelegate callback)
    {
        return m_Instance.StartCoroutine(GetRankListAsync(mc, false, callback));
    }

    private static IEnumerator GetRankListAsync(string mc, bool top, RankListDelegate callback)
            {
        MObject obj = new MObject();

        obj.PutString("action", kRankListAction);
        obj.PutString("mc", mc);
        obj.PutString("top", top ? "1" : "0");
        
        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
        {
            // Created before the error check, so the callback always receives an array: empty on
            // failure, never null.
            List<PlayerRankInfo> rankList = new List<PlayerRankInfo>();
            
            if (err == ERR_NONE)
                {
                List<object> data = (List<object>)res;            
                foreach (Dictionary<string, object> rankObject in data)
                    {
                    PlayerRankInfo ranker = new PlayerRankInfo();
                    // A missing key throws KeyNotFoundException inside this callback, and the
                    // callback is then never invoked.
                    ranker.magicCode    = rankObject["magic_code"].ToString();
                    ranker.nickName     = rankObject["name"].ToString();
                    ranker.level        = Convert.ToInt32(rankObject["level"]);
                    ranker.wizardPoint  = Convert.ToInt32(rankObject["wizard_point"]);                    
                    ranker.order        = Convert.ToInt32(rankObject["wp_rank"]);
                    rankList.Add(ranker);
                    }
                }
            callback(rankList.ToArray(), err);
        }));
    }    

    public static Coroutine CheckCrystal(bool harvest, string mc, string fmc, CheckCrystalDelegate callback)
    {
        return m_Instance.StartCoroutine(CheckCrystalAsync(harvest, mc, fmc, callback));
    }

    private static IEnumerator CheckCrystalAsync(bool harvest, string mc, string fmc, CheckCrystalDelegate callback)
    {
        MObject obj = new MObject();

        obj.PutString("action", kCheckCrystalAction);
        obj.PutString("mc", mc);
        obj.PutString("fmc", fmc);
        // harvest is sent as "1" or "0".
        obj.PutString("harvest", harvest ? "1" : "0");
        
        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
        {
            // On failure the callback gets finished false and eta 0. finished is true whenever the
            // server replied without error, whatever eta is.
            int eta = 0;
            bool finished = false;
            if (err == ERR_NONE)
            {
                Dictionary<string, object> data = (Dictionary<string, object>)res;            
                eta = Convert.ToInt32(data["eta"]);
                finished = true;
                    }

            callback(finished, eta, err);
        }));
    }

    public static Coroutine VerifyReceipt(string mc, string productId, string receipt, string transactionId, VerifyReceiptDelegate callback)
    {
        return m_Instance.StartCoroutine(VerifyReceiptAsync(mc, productId, receipt, transactionId, callback));
    }

    private static IEnumerator VerifyReceiptAsync(string mc, string productId, string receipt, string transactionId, VerifyReceiptDelegate callback)
    {
        MObject obj = new MObject();

        obj.PutString("action", kVerifyReceiptAction);
        obj.PutString("mc", mc);
        obj.PutString("product_id", productId);
        obj.PutString("transaction_id", transactionId);
        // Only the server's error code decides the outcome; nothing in the reply body is read.
        obj.PutString("receipt", receipt);
        
        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
        {
            callback(err == ERR_NONE, err);
        }));
    }

    
    public static Coroutine GetArenaContestInfo(string mc, int level, ArenaContestInfoDelegate callback)
    {
        return m_Instance.StartCoroutine(GetArenaContestInfoAsync(mc, level, callback));
    }

    private static IEnumerator GetArenaContestInfoAsync(string mc, int level, ArenaContestInfoDelegate callback)
    {
        MObject obj = new MObject();
        
        obj.PutString("action", kArenaContestInfoAction);
        obj.PutString("mc", mc);
        // level is sent as a JSON number, not as a string.
        obj.PutInt("level", level);

        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
                {
            if (err == ERR_NONE)
            {   
                ArenaContestInfo info = new ArenaContestInfo();

                Dictionary<string, object> data = (Dictionary<string, object>)res;
                // Wrapped in an MObject so the flat fields can be read with GetString and GetInt.
                // The nested player records are read directly from the dictionary.
                MObject msg = new MObject(data);
                
                info.champion.magicCode = msg.GetString("champion");
                info.champion.continousWin = msg.GetInt("champoin_continuous_win");
                info.champion.rewardType = (RewardItem.Type)msg.GetInt("champoin_reward_type");
                info.champion.rewardAmount = msg.GetInt("champoin_reward_amount");
                // The nested player object goes through the same parser as query results.
                info.champion.playerData = ToPlayerUnitedData((Dictionary<string, object>)data["champion_player_data"]);

                info.runnerup.magicCode = msg.GetString("runnerup");
                info.runnerup.continousWin = msg.GetInt("runnerup_continuous_win");
                info.runnerup.rewardType = (RewardItem.Type)msg.GetInt("runnerup_reward_type");
                info.runnerup.rewardAmount = msg.GetInt("runnerup_reward_amount");
                info.runnerup.playerData = ToPlayerUnitedData((Dictionary<string, object>)data["runnerup_player_data"]);

                callback(info, err);
            }
            else
            {
                callback(null, err);
            }
        }));
    }

    public static Coroutine ArenaContestReport(string mc, int level, string holder_mc, bool win, ArenaContestReportDelegate callback)
    {
        return m_Instance.StartCoroutine(ArenaContestReportAsync(mc, level, holder_mc, win, callback));
    }

    private static IEnumerator ArenaContestReportAsync(string mc, int level, string holder_mc, bool win, ArenaContestReportDelegate callback)
    {
        MObject obj = new MObject();
        
        obj.PutString("action", kArenaContestReportAction);
        obj.PutString("mc", mc);
        obj.PutInt("level", level);
        obj.PutString("arena_holder_mc", holder_mc);
        // win is sent as the number 1 or 0.
        obj.PutInt("win", win ? 1 : 0);

        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
        {
            callback(err == ERR_NONE, err);
        }));
    }

    //player gift
    public static Coroutine GetPlayerGiftList(string mc, PlayerGiftListDelegate callback)
    {
        return m_Instance.StartCoroutine(GetPlayerGiftListAsync(mc, callback));
    }

    private static IEnumerator GetPlayerGiftListAsync(string mc, PlayerGiftListDelegate callback)
    {
        MObject obj = new MObject();

        obj.PutString("action", kPlayerGiftListAction);
        obj.PutString("mc", mc);

        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
        {
            if (err == ERR_NONE)
            {
                List<PlayerGift> gifts = new List<PlayerGift>();

                List<object> data = (List<object>)res;

                if (data != null)
                {
                    foreach (object giftObj in data)
                    {
                        // Each element is cast individually and null entries are skipped, so a
                        // list containing nulls still parses.
                        Dictionary<string, object> gift = (Dictionary<string, object>)giftObj;

                        if (gift != null)
                        {
                            PlayerGift playerGift = new PlayerGift();
                            playerGift.id = Convert.ToInt32(gift["id"]);
                            playerGift.type = (PlayerGift.Type) Convert.ToInt32(gift["type"]);
                            playerGift.count = Convert.ToInt32(gift["count"]);
                            // create_date is kept as the server's text and is not parsed.
                            playerGift.createDate = gift["create_date"].ToString();                            
                            gifts.Add(playerGift);
                        }
                    }
                }

                callback(gifts.ToArray(), err);
            }
            else
            {
                callback(null, err);
            }
        }));
    }

    public static Coroutine ReceivePlayerGift(string mc, List<int> giftIds, PlayerGiftReceiveDelegate callback)
    {
        return m_Instance.StartCoroutine(ReceivePlayerGiftAsync(mc, giftIds, callback));
    }

    private static IEnumerator ReceivePlayerGiftAsync(string mc, List<int> giftIds, PlayerGiftReceiveDelegate callback)
    {
        MObject obj = new MObject();

        obj.PutString("action", kPlayerReceiveGiftAction);
        obj.PutString("mc", mc);
        // Put as an object so that it serializes as a JSON array of numbers rather than a string.
        obj.PutObject("id_list", giftIds);

        yield return m_Instance.StartCoroutine(SendMessage(PrepareMessage(obj), delegate(object res, int err)
        {
            callback(err == ERR_NONE, err);
        }));
    }

    /// <summary>
    /// Builds a player from one server record, and every listed equipped item is marked as worn.
    /// equipped_item_list must be present as a list for the loop below to run.
    /// </summary>
    private static WWData.PlayerUnitedData ToPlayerUnitedData(Dictionary<string, object> obj)
    {
        MObject data = new MObject(obj);

        WWData.PlayerUnitedData p = new WWData.PlayerUnitedData();

        p.magicCode = data.GetString("magic_code");
        p.nickName  = data.GetString("name");
        p.level = data.GetInt("level");
        p.items = new List<WWData.ItemData>();

        List<object> items = data.GetObject("equipped_item_list") as List<object>;
        foreach (Dictionary<string, object> obj2 in items)
        {
            WWData.ItemData item = new WWData.ItemData();
            item.itemId = Convert.ToInt32(obj2["item_id"]);
            item.weared = true;
            item.gems = new List<int>();
            // gems may be missing or may not be a list; either way the item gets an empty gem
            // list.
            List<object> gems = obj2["gems"] as List<object>;
            if (gems != null && gems.Count > 0)
            {
                foreach (object gem in gems)
                {
                    try
                    {
                        // A gem that is not a numeric string is dropped and the rest are kept; for
                        // example [4, "x", 9] gives [4, 9].
                        item.gems.Add(Convert.ToInt32(gem));                        
                    }
                    catch (System.FormatException)
                    {
                        //skip a gem that can't be converted
                    }
                }          
            }
            p.items.Add(item);
        }
        // Split on commas, then each part on colons, and all numbers flattened in order. For
        // example "1:2,3:4" gives [1, 2, 3, 4], so the pairing is lost.
        p.spells = ToIntArray(data.GetString("spell_list"), ',', ':');
        p.currentPet = data.GetInt("current_pet");
        p.petBoostLevel = data.GetInt("pet_evo_level");
        p.wizardPoint = data.GetInt("wizard_point");
        p.showHat = data.GetInt("show_hat") == 1;
        p.wpRank = data.GetInt("wp_rank");
        p.gender = (WWData.PlayerGender) data.GetInt("gender");
        p.totalBattleCount = data.GetInt("total_battle_count");
        p.victoryBattleCount = data.GetInt("victory_battle_count");
        return p;
    }

    /// <summary>
    /// Joins the strings with commas and removes the trailing one; for example {"x","y"} gives
    /// "x,y". Null or empty input gives an empty string.
    /// </summary>
    private static string ToCommaString(string[] strList)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (strList != null)
        {
            foreach (string str in strList)
            {
                sb.Append(str);
                sb.Append(",");
            }
            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Null or empty input gives an empty list. An empty part, as in "1,,2", makes Convert.ToInt32
    /// throw FormatException.
    /// </summary>
    private static List<int> ToIntArray(string str, char split)
    {
        List<int> outp = new List<int>();
        if (str != null && str.Length > 0)
        {
            string[] list = str.Split(split);
            if (list != null && list.Length > 0)
            {
                foreach (string val in list)
                {
                    outp.Add(Convert.ToInt32(val));
                }
            }
        }
        return outp;
    }

    /// <summary>
    /// Like the overload above, but each part is split again on split2 and every number is appended
    /// in order.
    /// </summary>
    private static List<int> ToIntArray(string str, char split, char split2)
    {
        List<int> outp = new List<int>();
        if (str != null && str.Length > 0)
        {
            string[] list = str.Split(split);
            if (list != null && list.Length > 0)
            {            
                foreach (string val in list)
                {
                    string[] list2 = val.Split(split2);
                    if (list2 != null && list2.Length > 0)
                    {
                        foreach (string val2 in list2)
                        {
                            outp.Add(Convert.ToInt32(val2));
                        }
                    }
                }
            }
        }
        return outp;		
    }

    /// <summary>
    /// Shows or hides the connecting indicator and locks or unlocks Touchable and UIManager input.
    /// SendMessage calls it in matching pairs, so every lock is undone.
    /// </summary>
    private static void NetworkOperation(bool processing)
    {
        if (processing)
        {
            GO.Get<GlobalUI>().ShowIndicator("Connecting to server...");
            Touchable.LockAll();
            if (UIManager.Exists()) UIManager.instance.LockInput();
        }
        else
        {
            GO.Get<GlobalUI>().HideIndicator();
            Touchable.UnlockAll();
            if (UIManager.Exists()) UIManager.instance.UnlockInput();
        }
    }

    private static void NetworkFailed(WWW request, int error)
    {
        if (!request.isDone)
        {
            request.Dispose();
            Logger.Log("Network error:"+error+" response: Time out.");
        }
        else
        {
            Logger.Log("Network error:"+error+" response:"+ (request.error == null ? request.text : request.error));
        }
    }
}
