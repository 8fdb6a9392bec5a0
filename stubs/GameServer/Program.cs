// The game server stand-in's command line: [--urls http://127.0.0.1:PORT] (default port 8080) [--gifts FILE]
// [--min-version N] (by default every client version is accepted).
using System;

static class Program
{
	static int Main(string[] args)
	{
		int port = 8080;
		string gifts = null;
		int minVersion = 0;
		for (int i = 0; i < args.Length; i += 2)
		{
			if (i + 1 < args.Length && args[i] == "--urls") port = new Uri(args[i + 1].Split(';')[0]).Port;
			else if (i + 1 < args.Length && args[i] == "--gifts") gifts = args[i + 1];
			else if (i + 1 < args.Length && args[i] == "--min-version") minVersion = int.Parse(args[i + 1]);
			else
			{
				Console.Error.WriteLine("usage: GameServer [--urls http://127.0.0.1:PORT] [--gifts FILE] [--min-version N]");
				return 2;
			}
		}
		using (GameServerHost host = GameServerHost.Start(port, gifts, minVersion))
		{
			Console.WriteLine("Game server stand-in listening on " + host.url + " (Ctrl+C stops it)");
			host.WaitForShutdown();
		}
		return 0;
	}
}
