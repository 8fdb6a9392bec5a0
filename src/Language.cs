using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// String table and the device's language. Labels get their text, font and size from here.
/// </summary>
public class Language : MonoBehaviour
{
	private const string kTablePath = "Data/Strings";

	private Dictionary<string, object> m_Strings;
	private LocalLanguage m_Local;

	/// <summary>
	/// CN when the device speaks Chinese ("zh", "zh_CN", ...), EN otherwise.
	/// </summary>
	public LocalLanguage local
	{
		get
		{
			Load();
			return m_Local;
		}
	}

	void Awake()
	{
		Load();
	}

	/// <summary>
	/// The text for the current language; a key the table does not hold comes back as it is.
	/// </summary>
	public string Get(string key)
	{
		Load();
		object entry;
		if (key != null && m_Strings.TryGetValue(key, out entry))
		{
			Dictionary<string, object> texts = entry as Dictionary<string, object>;
			object text;
			if (texts != null && texts.TryGetValue(m_Local.ToString(), out text) && text != null)
			{
				return text.ToString();
			}
		}
		return key;
	}

	/// <summary>
	/// A font or size left unset for the language keeps the label's own. An empty key keeps the text.
	/// </summary>
	public void LocalizeLabel(LocalLabel label)
	{
		SpriteText text = label.labelControl;
		bool cn = (local == LocalLanguage.CN);
		TextAsset font = cn ? label.cnFont : label.enFont;
		float size = cn ? label.cnFontSize : label.enFontSize;
		if (font != null)
		{
			text.SetFont(font, text.renderer != null ? text.renderer.material : null);
		}
		if (size > 0f)
		{
			text.SetCharacterSize(size);
		}
		if (!string.IsNullOrEmpty(label.stringKey))
		{
			text.Text = Get(label.stringKey);
		}
	}

	// Loaded on first use, so callers need not wait for Awake.
	private void Load()
	{
		if (m_Strings != null)
		{
			return;
		}
		string lang = Device.systemLanguage;
		m_Local = (lang != null && lang.ToLowerInvariant().StartsWith("zh")) ? LocalLanguage.CN : LocalLanguage.EN;

		TextAsset asset = Resources.Load(kTablePath) as TextAsset;
		m_Strings = (asset != null ? Json.Deserialize(asset.text) as Dictionary<string, object> : null);
		if (m_Strings == null)
		{
			Debug.LogError("Language: no string table at Resources/" + kTablePath);
			m_Strings = new Dictionary<string, object>();
		}
	}
}
