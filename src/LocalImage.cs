/*
 * Swaps in a child image for the current language. LoadImage destroys any earlier instance,
 * instantiates the CN or EN prefab, parents it under this object and resets its local transform.
 * With auto set, Start loads the image for the language currently chosen.
 */
using UnityEngine;

[AddComponentMenu("Wizard World/Local Image")]
public class LocalImage : MonoBehaviour
{
    public GameObject enImage;
    public GameObject cnImage;
    public bool auto = true;

    private GameObject m_Image;

    // Use this for initialization
    void Start()
    {
        if (auto)
        {
            LoadImage(GO.Get<Language>().local);
        }
    }

    public void LoadImage(LocalLanguage local)
    {
        if (m_Image != null)
        {
            Destroy(m_Image);
        }

        if (local == LocalLanguage.CN)
        {
            m_Image = Instantiate(cnImage) as GameObject;
        }

        if (local == LocalLanguage.EN)
        {
            m_Image = Instantiate(enImage) as GameObject;
        }

        m_Image.transform.parent = transform;
        Utility.ResetLocalTransform(m_Image.transform);
    }
}
