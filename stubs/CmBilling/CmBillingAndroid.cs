// Stands in for the China Mobile billing SDK's Unity bridge (CmBillingAndroid). No payment can happen here:
// DoBilling answers unpaid on a later frame, sending the given method to the given GameObject with
// "billingIndex|result|cpparam", result "2" (not paid). Host side: only a test's AnswerNextPaid() makes
// the next answer "1" (paid).
using UnityEngine;

public class CmBillingAndroid
{
	public const string kPaid = "1";
	public const string kNotPaid = "2";

	static CmBillingAndroid s_Instance;
	bool m_NextPaid;

	static CmBillingAndroid()
	{
		Host.onReset += delegate { s_Instance = null; };
	}

	public static CmBillingAndroid Instance
	{
		get { return s_Instance ?? (s_Instance = new CmBillingAndroid()); }
	}

	// Host side, for tests only: the next DoBilling answers paid.
	public void AnswerNextPaid()
	{
		m_NextPaid = true;
	}

	public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpparam, string gameObjectName, string method)
	{
		string result = billingIndex + "|" + (m_NextPaid ? kPaid : kNotPaid) + "|" + cpparam;
		m_NextPaid = false;
		GameObject go = new GameObject("_CmBillingAnswer");
		Object.DontDestroyOnLoad(go);
		Answer a = go.AddComponent<Answer>();
		a.objectName = gameObjectName;
		a.method = method;
		a.result = result;
		a.frame = Time.frameCount;
	}

	// sends the answer once a later frame runs, then goes away
	class Answer : MonoBehaviour
	{
		public string objectName, method, result;
		public int frame;

		void Update()
		{
			if (Time.frameCount <= frame)
				return;
			Destroy(gameObject);
			GameObject target = GameObject.Find(objectName);
			if (target != null)
				target.SendMessage(method, result, SendMessageOptions.RequireReceiver);
			else
				Debug.LogWarning("CmBilling: no object " + objectName + " for " + method);
		}
	}
}
