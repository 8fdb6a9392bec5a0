/*
 * Picks one random tip key at load and localizes the LocalLabel on this object with it; an empty
 * key array leaves the label unchanged.
 */
using UnityEngine;

public class LoadingTipsUI : MonoBehaviour
{
    public string[] tipsKeys;

    // Use this for initialization
    void Start()
    {

        if (tipsKeys.Length > 0)
        {
            LocalLabel label = GetComponent<LocalLabel>();
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // the array.
            label.stringKey = tipsKeys[Random.Range(0, tipsKeys.Length)];
            GO.Get<Language>().LocalizeLabel(label);
        }
    }
}
