/*
 * Marks a SpriteText for localization. It holds a string key and per-language fonts and sizes, and
 * passes itself to Language.LocalizeLabel on Start when auto is set and each time SetKey changes
 * the key.
 */
using UnityEngine;

[AddComponentMenu("Wizard World/Local Label")]
[RequireComponent(typeof(SpriteText))]
public class LocalLabel : MonoBehaviour
{
    public string stringKey;
    public TextAsset enFont;
    public TextAsset cnFont;
    public float enFontSize;
    public float cnFontSize;
    public bool auto = true;

    public void SetKey(string key)
    {
        stringKey = key;
        GO.Get<Language>().LocalizeLabel(this);
    }

    /// <summary>
    /// Fetched on every access; RequireComponent ensures the SpriteText is present.
    /// </summary>
    public SpriteText labelControl
    {
        get
        {
            return GetComponent<SpriteText>();
        }
    }
    // Use this for initialization
    void Start()
    {
        if (auto)
        {
            GO.Get<Language>().LocalizeLabel(this);
        }
    }
}
