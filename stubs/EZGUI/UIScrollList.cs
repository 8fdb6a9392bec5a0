// Stands in for EZ GUI's UIScrollList: items are parented under the list and stacked downwards, a unit apart.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	List<GameObject> m_Items = new List<GameObject>();

	public void AddItem(GameObject item)
	{
		m_Items.RemoveAll(i => i == null);
		int index = m_Items.Count;
		item.transform.parent = transform;
		item.transform.localPosition = new Vector3(0, -index, 0);
		m_Items.Add(item);
	}
}
