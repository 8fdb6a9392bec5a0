// Stands in for EZ GUI's SpriteText: a text label with a font and a character size, that can be hidden.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public TextAsset font;
	public float characterSize = 1f;
	[SerializeField] string m_Text = "";
	[SerializeField] bool m_Hidden;

	public string Text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}

	public void SetFont(TextAsset newFont, Material fontMaterial)
	{
		font = newFont;
		Renderer r = GetComponent<Renderer>();
		if (r != null && fontMaterial != null)
			r.material = fontMaterial;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	public bool IsHidden()
	{
		return m_Hidden;
	}

	public void Hide(bool tf)
	{
		m_Hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
			r.enabled = !tf;
	}
}
