// Results of the PlayerNetwork calls; err is PlayerNetwork.ERR_NONE on success.
public delegate void CreatePlayerDelegate(string magicCode, int err);
public delegate void UpdatePlayerDelegate(bool ok, int wpRank, int err);
/// <summary>
/// The player arrives as WWData.PlayerUnitedData, the same type the save file carries.
/// </summary>
public delegate void QueryPlayerDelegate(WWData.PlayerUnitedData player, int err);
/// <summary>
/// Matched players come as an array of the same type QueryPlayerDelegate gives.
/// </summary>
public delegate void MatchPlayerDelegate(WWData.PlayerUnitedData[] players, int err);
public delegate void FriendChangeDelegate(bool ok, int err);
public delegate void FriendListDelegate(FriendInfo[] friends, int err);
/// <summary>
/// Each entry is one PlayerRankInfo row of a wizard point rank list.
/// </summary>
public delegate void RankListDelegate(PlayerRankInfo[] ranks, int err);
public delegate void CheckCrystalDelegate(bool finished, int eta, int err);
public delegate void VerifyReceiptDelegate(bool ok, int err);
public delegate void ArenaContestInfoDelegate(ArenaContestInfo info, int err);
public delegate void ArenaContestReportDelegate(bool ok, int err);
public delegate void PlayerGiftListDelegate(PlayerGift[] gifts, int err);
public delegate void PlayerGiftReceiveDelegate(bool ok, int err);
