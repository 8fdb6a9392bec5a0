// The game server stand-in's host: the framework's web server on 127.0.0.1. Every request, whatever
// its path (the game's requests arrive as proxy requests with an absolute URI), goes to one GameStore.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public sealed class GameServerHost : IDisposable
{
	readonly WebApplication m_App;

	public int port { get; private set; }
	public string url { get { return "http://127.0.0.1:" + port; } }

	GameServerHost(WebApplication app)
	{
		m_App = app;
	}

	// Starts listening on 127.0.0.1:port (0 picks a free port, see port); giftsFile seeds every new player's gifts;
	// a request from a client version below minVersion is answered ERR_CLIENT_NEED_UPDATE.
	public static GameServerHost Start(int port = 0, string giftsFile = null, int minVersion = 0)
	{
		GameStore store = new GameStore(giftsFile, minVersion);
		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.UseUrls("http://127.0.0.1:" + port);
		WebApplication app = builder.Build();
		app.Run(async ctx =>
		{
			string sealedParams = null;
			if (ctx.Request.HasFormContentType) sealedParams = (await ctx.Request.ReadFormAsync())["params"];
			ctx.Response.ContentType = "text/plain";
			await ctx.Response.WriteAsync(store.Answer(sealedParams));
		});
		app.StartAsync().GetAwaiter().GetResult();
		GameServerHost host = new GameServerHost(app);
		host.port = new Uri(app.Urls.First()).Port;
		return host;
	}

	public void WaitForShutdown()
	{
		m_App.WaitForShutdown();
	}

	public void Dispose()
	{
		m_App.StopAsync().GetAwaiter().GetResult();
		m_App.DisposeAsync().AsTask().GetAwaiter().GetResult();
	}
}
