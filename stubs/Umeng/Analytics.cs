// Stands in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA): each call prints one "[umeng] ..." line.
using System;

namespace Umeng
{
	public static class Analytics
	{
		/// <summary>
		/// Only a console line is written; nothing is reported to Umeng's service, as the SDK
		/// would.
		/// </summary>
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			Console.WriteLine("[umeng] start appKey=" + appKey + " channel=" + channelId);
		}

		public static void Event(string eventId)
		{
			Console.WriteLine("[umeng] event " + eventId);
		}
	}

	public static class GA
	{
		public enum PaySource { AppStore = 1 }

		public static void Pay(double cash, PaySource source, double coin)
		{
			Console.WriteLine("[umeng] pay cash=" + cash + " source=" + source + " coin=" + coin);
		}

		public static void Buy(string item, int amount, double price)
		{
			Console.WriteLine("[umeng] buy " + item + " x" + amount + " price=" + price);
		}

		public static void Use(string item, int amount, double price)
		{
			Console.WriteLine("[umeng] use " + item + " x" + amount + " price=" + price);
		}

		public static void StartLevel(string level)
		{
			Console.WriteLine("[umeng] start level " + level);
		}

		public static void FinishLevel(string level)
		{
			Console.WriteLine("[umeng] finish level " + level);
		}

		public static void FailLevel(string level)
		{
			Console.WriteLine("[umeng] fail level " + level);
		}
	}
}
