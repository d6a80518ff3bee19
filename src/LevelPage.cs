using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Holds one page's button objects in slot order.
/// </summary>
public class LevelPage : MonoBehaviour {

	public List<GameObject> m_itemList;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
