/*
 * Shows text drawn by a native Android font renderer. Start builds a 256 by 256 alpha texture on a
 * text-shader material. UpdateMesh asks the Java side to draw the text into that texture by its
 * native id, then applies color and visibility. The setters store their values and redraw only
 * after Start, and the text is redrawn on resume from pause.
 */
using UnityEngine;

public class SysFontLabel : MonoBehaviour
{
	private static AndroidJavaObject ms_SysFont = null;
	
	/// <summary>
	/// Created on first use and shared by every label through the static field.
	/// </summary>
	private static AndroidJavaObject sysFont {
		get {
			if( ms_SysFont == null )
			{
				AndroidJavaClass cls = new AndroidJavaClass("com.quatanex.wow.SysFont");
				ms_SysFont = cls.CallStatic<AndroidJavaObject>("getInstance");
			}
			return ms_SysFont;
		}
	}

	private static void _RenderTextToTexture( string text, int width, int height, string fontName, int fontSize, int textureId )
	{
		sysFont.Call("renderTextToTexture", text, width, height, fontName, fontSize, textureId);
	}
	
	public string text = string.Empty;
	public string fontName = string.Empty;
	public int fontSize = 24;
	public Color color = Color.white;

	Texture2D m_Texture = null;
	Renderer m_Renderer = null;
	bool m_Started = false;
	bool m_Hide = false;

	void Start()
	{
		m_Renderer = renderer;
		m_Texture = new Texture2D( 256, 256, TextureFormat.Alpha8, false );
		m_Renderer.material = new Material( Shader.Find( "GUI/Text Shader" ) );
		m_Renderer.material.mainTexture = m_Texture;
		UpdateMesh();
		m_Started = true;
	}
	
	void UpdateMesh()
	{
		m_Renderer.material.color = color;
		if( ! string.IsNullOrEmpty( text ) )
			_RenderTextToTexture( text, m_Texture.width, m_Texture.height, fontName, fontSize, m_Texture.GetNativeTextureID() );	
		m_Renderer.enabled = !m_Hide;
	}

	public void SetColor(Color c)
	{
		color = c;

		if (m_Started)
			UpdateMesh();
	}

	public void SetText( string txt )
	{
		text = txt;
		// Empty text becomes a single space so that UpdateMesh still redraws and replaces the old
		// text.
		if ( string.IsNullOrEmpty( text ) )
		{
			text = " ";
		}
		if( m_Started )
			UpdateMesh();
	}

	public void Hide( bool hide )
	{
		m_Hide = hide;
		if(m_Started)
			UpdateMesh();
	}

	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			if (m_Started)
			{
				UpdateMesh();
			}
		}
	}
}
