/*
 * Routes messages to Unity's console at the matching severity. Each message is prefixed with its
 * level and, when saveToFile is set, with the caller's class file and line.
 */
using UnityEngine;
using System;

public class Logger {
	
	public static bool saveToFile = false;
	
	/**
	 * 显示日志调用
	 */
	public static void Log(string log)
	{
		LogInternal(log, LogLevel.MESSAGE);
	}
	
	public static void Log(string log,LogLevel level)
	{
		LogInternal(log, level);
	}
	
	private static void LogInternal(string log,LogLevel level)
	{
		// A level other than these three logs nothing.
		switch(level){
		case LogLevel.MESSAGE:
			Debug.Log(Prefix(level) + log);
			break;
		case LogLevel.WARNNING:
			Debug.LogWarning(Prefix(level) + log);
			break;
		case LogLevel.ERROR:
			Debug.LogError(Prefix(level) + log);
			break;
		}
	}
	
	private static string Prefix(LogLevel level)
	{
		if(saveToFile){
			// Frame 3 skips Prefix, LogInternal and Log to reach the code that called Log. For
			// example, "Scripts/GameUpdate.cs" becomes "GameUpdate" after the next two lines.
			System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(3,true);
			string context = frame.GetFileName();
			context = context.Substring(context.LastIndexOf('/') + 1);
			context = context.Substring(0,context.Length - 3);
			
			return string.Format("(Class:{0} Line:{1})[{2}]",context,frame.GetFileLineNumber(),level.ToString());
		}
		return string.Format("[{0}]",level.ToString());
	}
}
