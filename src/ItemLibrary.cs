/*
 * Keeps a list of named GameObjects behind a static instance claimed in Awake, where later copies
 * destroy themselves. GetItemByName scans linearly for an exact, case-sensitive name and returns
 * the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;


[System.Serializable]
public class Item
{
	public GameObject item;
	public string name;
}

public class ItemLibrary : MonoBehaviour
{
	public static ItemLibrary itemLibrary;
	public List<Item> items;

	void Singelton ()
	{
		if (itemLibrary == null) {
			itemLibrary = this;
		} else if (itemLibrary != this) {
			Destroy (gameObject);
		}
	}

	void Awake ()
	{
		Singelton (); 
	}

	public GameObject GetItemByName (string name)
	{
		for (int i = 0; i < items.Count; i++) {
			if (items [i].name == name) {
				return items [i].item;
			}
		}
		return null;
	}
}
