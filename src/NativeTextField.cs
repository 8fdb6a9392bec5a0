/*
 * Places a native Android text box over the screen area between this object and rightBottom,
 * creating it on start and enable and destroying it on disable. Each box is addressed by an
 * integer id from a shared counter, and its text is read back through that id.
 */
using UnityEngine;

public class NativeTextField : MonoBehaviour 
{
	public Transform rightBottom;

	Rect m_Rect;
	string m_Text = string.Empty;
	bool m_Created = false;
	int m_FontSize = 0;
	int m_Name = 0;

	AndroidJavaClass EditTextClass;

	static int m_IntGenerator = 0;

	// Use this for initialization
	void Start () 
	{
		Vector3 screenP = Camera.main.WorldToScreenPoint(transform.position);
		Vector3 screenP2 = Camera.main.WorldToScreenPoint(rightBottom.position);
		
		m_Rect.x = screenP.x;
		// Screen y grows upward while the native rect is measured from the top, so y is flipped:
		// on an 800-high screen, corners at (100,600) and (300,500) give x 100, y 200, width 200,
		// height 100.
		m_Rect.y = Screen.height - screenP.y;
		m_Rect.width = screenP2.x - screenP.x;
		m_Rect.height = screenP.y - screenP2.y;
		
		m_Created = false;
		CreateControl();
	}
	
	void OnEnable()
	{
		// Unity runs OnEnable before Start, so m_Name is still 0 the first time, and creation
		// waits until Start has measured the rect.
		if (!m_Created && m_Name != 0) CreateControl();
	}

	void OnDisable()
	{
		if (m_Created)	DestroyControl();
	}

	AndroidJavaClass editTextClass
	{
		get {
			if (EditTextClass == null)
			{
				EditTextClass = new AndroidJavaClass( "com.quatanex.wow.AndroidEditText" );
			}
			return EditTextClass;
		}
	}

	void CreateControl()
	{
		m_Name = ++m_IntGenerator;
		editTextClass.CallStatic("createEditText", m_Name, (int)m_Rect.x, (int)m_Rect.y, (int)m_Rect.width, (int)m_Rect.height);
		m_Created = true;
	}
	
	public void DestroyControl()
	{
		editTextClass.CallStatic("destroyEditText", m_Name);
		m_Created = false;
	}

	public string text
	{
		get
		{
			return editTextClass.CallStatic<string>("textOfEditText", m_Name);
		}

	}
}
