/*
 * Reports the device identifier and language, reading the language through a lazily created
 * Android Java class whose static init must run once before the query, and opens the store page.
 */
using System.Security.Cryptography;
using UnityEngine;
using MiniJSON;

public class Device
{
	public static string udid
	{
		get
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}

	private static AndroidJavaClass AndroidDeviceClass;

	static bool m_Inited = false;
	
	static void CheckInit()
	{
		if( ! m_Inited )
			Init();
	}

	public static void CheckClass()
	{
		if ( AndroidDeviceClass == null )
		{
			AndroidDeviceClass = new AndroidJavaClass( "com.quatanex.wow.AndroidDevice" );
		}
	}

	public static void Init()
	{
		CheckClass();
		// m_Inited is set only after the Java init call returns, so if that call throws, init is
		// tried again on the next query.
		AndroidDeviceClass.CallStatic("init");
		m_Inited = true;
	}

	public static string systemLanguage
	{
		get
		{
			CheckClass();
			CheckInit();
			return AndroidDeviceClass.CallStatic<string>( "getLanguage" );
		}
	}

	public static void OpenAppInMarket()
	{
		Application.OpenURL(GameInfo.kAppStoreUrl);
	}
}
