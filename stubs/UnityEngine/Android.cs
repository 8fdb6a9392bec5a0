// Stand-in for the Unity engine (part): AndroidJavaClass / AndroidJavaObject — a device stand-in for the Java classes the game calls.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		// the device's edit text / keyboard contents (Host.TypeText)
		internal static string s_EditText = "";
		readonly string m_Class;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = className;
			if (!(this is AndroidJavaClass)) Console.WriteLine("[device] new " + className + "(" + Args(args) + ")");
		}
		// a result object handed back by a call
		internal AndroidJavaObject(string className) { m_Class = className; }

		public void Call(string methodName, params object[] args) { Answer(methodName, args, typeof(void)); }
		public T Call<T>(string methodName, params object[] args) { return (T)Answer(methodName, args, typeof(T)); }
		public void CallStatic(string methodName, params object[] args) { Answer(methodName, args, typeof(void)); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Answer(methodName, args, typeof(T)); }
		public T GetStatic<T>(string fieldName) { return (T)Answer(fieldName, new object[0], typeof(T)); }

		object Answer(string method, object[] args, Type t)
		{
			switch (method)
			{
				case "getLanguage": return Host.language;
				case "textOfEditText": return s_EditText;
				case "createEditText": s_EditText = ""; break;
			}
			Console.WriteLine("[device] " + m_Class + "." + method + "(" + Args(args) + ")");
			// Any other call only prints, then gives a new placeholder object, null or the type's
			// default, where Unity runs the Java method and throws when it is missing.
			if (t == typeof(AndroidJavaObject)) return new AndroidJavaObject(m_Class + "." + method);
			return t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
		}

		static string Args(object[] args) { return args == null ? "" : string.Join(", ", Array.ConvertAll(args, a => a is AndroidJavaObject j ? j.m_Class : a + "")); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, null) { }
	}
}
