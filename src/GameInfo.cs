/// <summary>
/// Holds fixed client settings: the game server's API endpoint, the client version number, social
/// page addresses, the app identifier and the store address.
/// </summary>
public class GameInfo
{
	public const string kServerAPIUrl = "http://api.game-server.example/api.php";
	public static readonly int kClientVersion = 273;
	public static readonly string kTwitterUrl = "http://weibo.com/studio-account";
	public static readonly string kFacebookUrl = "http://www.facebook.com/studio-game-page";
	public static readonly string kAppId = "com.quatanex.wow";
	public static readonly string kAppStoreUrl = "http://www.studio-site.example";
}
