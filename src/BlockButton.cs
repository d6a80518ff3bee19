using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a link from a button to its block; the block reference and num are set from code, not the
/// Inspector.
/// </summary>
public class BlockButton : MonoBehaviour
{
    [HideInInspector]
    public GameObject tagetGO = null;

    [HideInInspector]
    public int num = 0;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
