// The game server stand-in's players, friends, ranks, crystals and gifts, kept in memory. It opens a
// request's `params` with the game's WWEncrypt, dispatches on `action` (PlayerNetwork's codes) and
// seals {"error":N,"result":...} the same way, in the shapes PlayerNetwork reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

internal sealed class GameStore
{
	const int kMatchCount = 5;
	const int kTopCount = 20;
	const int kAroundCount = 5;	// ranks shown above and below the asker
	const int kCrystalSeconds = 6 * 3600;
	const string kCodeChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
	static readonly string[] kNotFigures = { "action", "version", "app_id", "mc" };
	static readonly string[] kIntFigures = { "level", "gender", "show_hat", "wizard_point", "current_pet", "pet_evo_level", "total_battle_count", "victory_battle_count" };

	class Player
	{
		public string mc;
		public int order;
		public JsonObject fig = new JsonObject();	// the figures the game sent (create and update), by key
		public List<string> friends = new List<string>();
		public List<string> requests = new List<string>();	// who asked to be this player's friend
		public List<JsonObject> gifts = new List<JsonObject>();
		public Dictionary<string, DateTime> crystals = new Dictionary<string, DateTime>();	// ripe time by home (fmc)
	}

	readonly Dictionary<string, Player> m_Players = new Dictionary<string, Player>();
	readonly List<JsonObject> m_SeedGifts = new List<JsonObject>();
	readonly Random m_Random = new Random();
	readonly int m_MinVersion;
	long m_NextGiftId = 1;

	// giftsFile: a JSON array of {"type":1..3,"count":N,"create_date":"..."(optional)}; every new player gets each.
	// minVersion: a request from an older client version is answered ERR_CLIENT_NEED_UPDATE and nothing else.
	public GameStore(string giftsFile, int minVersion)
	{
		m_MinVersion = minVersion;
		if (giftsFile == null) return;
		foreach (JsonNode g in JsonNode.Parse(File.ReadAllText(giftsFile)).AsArray())
		{
			long type = Num(g["type"]);
			if (type < 1 || type > 3) throw new InvalidDataException(giftsFile + ": gift type must be 1 (gold), 2 (crystal) or 3 (level)");
			string date = g["create_date"] == null ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Str(g["create_date"]);
			m_SeedGifts.Add(new JsonObject { ["type"] = type, ["count"] = Num(g["count"]), ["create_date"] = date });
		}
	}

	// One request: the sealed params in, the sealed answer out.
	public string Answer(string sealedParams)
	{
		JsonObject q = null;
		try
		{
			// Zero padding leaves NULs at the end; an unencoded '+' may arrive as a space.
			q = JsonNode.Parse(WWEncrypt.Decrypt((sealedParams ?? "").Replace(' ', '+')).TrimEnd('\0')) as JsonObject;
		}
		catch (JsonException)
		{
		}
		JsonNode result = null;
		int error = PlayerNetwork.ERR_UNKOWN;
		if (q != null && Num(q["version"]) < m_MinVersion)
		{
			error = PlayerNetwork.ERR_CLIENT_NEED_UPDATE;
		}
		else if (q != null)
		{
			lock (m_Players) result = Dispatch(q);
			if (result != null) error = PlayerNetwork.ERR_NONE;
		}
		return WWEncrypt.Encrypt(new JsonObject { ["error"] = error, ["result"] = result }.ToJsonString());
	}

	// The result of a handled request, or null for ERR_UNKOWN.
	JsonNode Dispatch(JsonObject q)
	{
		Player me = Find(q["mc"]);
		switch (Str(q["action"]))
		{
		case "10007": return NewPlayer(q);
		case "10009": Player p = Find(q["qmc"]); return p == null ? null : Data(p);
		case "10006": return Match(Str(q["mc"]), Num(q["level"]));
		case "10011": if (me == null) return null; Keep(me, q); return new JsonObject { ["wp_rank"] = Ranked().IndexOf(me) + 1 };
		case "10001": return me == null ? null : Befriend(me, Str(q["fmc_list"]), true);
		case "10004": return me == null ? null : Befriend(me, Str(q["fmc_list"]), false);
		case "10003": return me == null ? null : Rows(me.friends);
		case "10005": return me == null ? null : Rows(me.requests);
		case "10010": return Ranks(me, Str(q["top"]) == "1");
		case "10000": return me == null ? null : Crystal(me, Str(q["fmc"]), Str(q["harvest"]) == "1");
		case "10012": return null;	// receipts are never verified: the store stand-in answers unpaid
		case "10013": return me == null ? null : new JsonArray(me.gifts.Select(g => (JsonNode)g.DeepClone()).ToArray());
		case "10014": return me == null ? null : Receive(me, q["id_list"]);
		default: return null;	// unknown, or the arena calls' empty action
		}
	}

	JsonNode NewPlayer(JsonObject q)
	{
		if (Str(q["name"]).Trim().Length == 0) return null;
		Player p = new Player { mc = NewCode(), order = m_Players.Count };
		Keep(p, q);
		foreach (JsonObject g in m_SeedGifts)
		{
			JsonObject gift = (JsonObject)g.DeepClone();
			gift["id"] = m_NextGiftId++;
			p.gifts.Add(gift);
		}
		m_Players[p.mc] = p;
		return new JsonObject { ["magic_code"] = p.mc };
	}

	string NewCode()
	{
		char[] code = new char[8];
		do
		{
			for (int i = 0; i < code.Length; i++) code[i] = kCodeChars[m_Random.Next(kCodeChars.Length)];
		} while (m_Players.ContainsKey(new string(code)));
		return new string(code);
	}

	static void Keep(Player p, JsonObject q)
	{
		foreach (KeyValuePair<string, JsonNode> kv in q)
		{
			if (Array.IndexOf(kNotFigures, kv.Key) < 0) p.fig[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
		}
	}

	Player Find(JsonNode mc)
	{
		Player p;
		return m_Players.TryGetValue(Str(mc), out p) ? p : null;
	}

	// Every player by wizard points, most first; earlier players first on a tie.
	List<Player> Ranked()
	{
		return m_Players.Values.OrderByDescending(p => Num(p.fig["wizard_point"])).ThenBy(p => p.order).ToList();
	}

	JsonObject Data(Player p)
	{
		JsonObject d = new JsonObject
		{
			["magic_code"] = p.mc,
			["name"] = Str(p.fig["name"]),
			["equipped_item_list"] = Equipped(p),
			["spell_list"] = Str(p.fig["spell_list"]),
			["wp_rank"] = Ranked().IndexOf(p) + 1,
		};
		foreach (string k in kIntFigures) d[k] = Num(p.fig[k]);
		return d;
	}

	// The kept item_list's worn items (all of them when an item carries no "weared"), as item_id and gems.
	static JsonArray Equipped(Player p)
	{
		JsonArray items = new JsonArray();
		if (p.fig["item_list"] is JsonArray list)
		{
			foreach (JsonNode n in list)
			{
				if (n is JsonObject i && (i["weared"] == null || Num(i["weared"]) != 0))
				{
					items.Add(new JsonObject { ["item_id"] = Num(i["item_id"]), ["gems"] = new JsonArray(Nums(i["gems"]).Select(g => (JsonNode)g).ToArray()) });
				}
			}
		}
		return items;
	}

	JsonNode Match(string mc, long level)
	{
		IEnumerable<Player> near = m_Players.Values.Where(p => p.mc != mc).OrderBy(p => Math.Abs(Num(p.fig["level"]) - level)).ThenBy(p => p.order);
		return new JsonArray(near.Take(kMatchCount).Select(p => (JsonNode)Data(p)).ToArray());
	}

	// Add sends a request, or confirms one the other sent; remove declines a request, or unfriends.
	JsonNode Befriend(Player me, string fmcList, bool add)
	{
		List<Player> others = new List<Player>();
		foreach (string fmc in fmcList.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
		{
			Player f;
			if (fmc == me.mc || !m_Players.TryGetValue(fmc, out f)) return null;
			others.Add(f);
		}
		foreach (Player f in others)
		{
			if (add && me.requests.Remove(f.mc))
			{
				f.requests.Remove(me.mc);
				me.friends.Add(f.mc);
				f.friends.Add(me.mc);
			}
			else if (add)
			{
				if (!me.friends.Contains(f.mc) && !f.requests.Contains(me.mc)) f.requests.Add(me.mc);
			}
			else if (!me.requests.Remove(f.mc))
			{
				me.friends.Remove(f.mc);
				f.friends.Remove(me.mc);
			}
		}
		return new JsonObject();
	}

	JsonArray Rows(List<string> mcs)
	{
		JsonArray rows = new JsonArray();
		foreach (string mc in mcs)
		{
			Player p = m_Players[mc];
			rows.Add(new JsonObject
			{
				["magic_code"] = p.mc,
				["name"] = Str(p.fig["name"]),
				["gender"] = Num(p.fig["gender"]),
				["level"] = Num(p.fig["level"]),
				["show_hat"] = Num(p.fig["show_hat"]),
				["portrait_item_list"] = string.Join(",", Equipped(p).Select(i => Num(i["item_id"]))),
			});
		}
		return rows;
	}

	// The top of the list, or the ranks around the asker.
	JsonNode Ranks(Player me, bool top)
	{
		List<Player> all = Ranked();
		if (!top && me == null) return null;
		int from = top ? 0 : Math.Max(0, all.IndexOf(me) - kAroundCount);
		int count = top ? kTopCount : 2 * kAroundCount + 1;
		JsonArray rows = new JsonArray();
		for (int i = from; i < all.Count && i < from + count; i++)
		{
			Player p = all[i];
			rows.Add(new JsonObject
			{
				["magic_code"] = p.mc,
				["name"] = Str(p.fig["name"]),
				["level"] = Num(p.fig["level"]),
				["wizard_point"] = Num(p.fig["wizard_point"]),
				["wp_rank"] = i + 1,
			});
		}
		return rows;
	}

	// A home's crystal starts ripe (eta 0); a harvest of a ripe one restarts it, an unripe one is refused.
	JsonNode Crystal(Player me, string fmc, bool harvest)
	{
		if (fmc.Length > 0 && !m_Players.ContainsKey(fmc)) return null;
		DateTime now = DateTime.UtcNow;
		DateTime ripe;
		if (!me.crystals.TryGetValue(fmc, out ripe)) ripe = now;
		if (harvest)
		{
			if (ripe > now) return null;
			ripe = now.AddSeconds(kCrystalSeconds);
		}
		me.crystals[fmc] = ripe;
		return new JsonObject { ["eta"] = Math.Max(0L, (long)Math.Ceiling((ripe - now).TotalSeconds)) };
	}

	// Receives all the listed gifts, or none when one of them is not waiting for this player.
	JsonNode Receive(Player me, JsonNode idList)
	{
		List<JsonObject> got = new List<JsonObject>();
		foreach (long id in Nums(idList))
		{
			JsonObject g = me.gifts.Find(x => Num(x["id"]) == id);
			if (g == null) return null;
			got.Add(g);
		}
		me.gifts.RemoveAll(got.Contains);
		return new JsonObject();
	}

	// A number the game sent as number, numeric string or bool; 0 otherwise.
	static long Num(JsonNode n)
	{
		if (n is JsonValue v)
		{
			long l;
			double d;
			bool b;
			string s;
			if (v.TryGetValue(out l)) return l;
			if (v.TryGetValue(out d)) return (long)d;
			if (v.TryGetValue(out b)) return b ? 1 : 0;
			if (v.TryGetValue(out s) && long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
		}
		return 0;
	}

	// Numbers from an array or a comma list.
	static List<long> Nums(JsonNode n)
	{
		if (n is JsonArray a) return a.Select(Num).ToList();
		return Str(n).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => Num(JsonValue.Create(s))).ToList();
	}

	static string Str(JsonNode n)
	{
		string s;
		if (n == null) return "";
		if (n is JsonValue v && v.TryGetValue(out s)) return s;
		return n.ToJsonString();
	}
}
