/*
 * Builds the level-select grid for whichever of four level types GameManager.instance.m_levelType
 * names, using a per-type progress string (info1 to info4) made of "level.score.flag" entries
 * joined by '/'. SetList picks that type's page objects and collects each LevelPage's button list
 * into m_lvList, then GetInfo parses the string and hands lock state, score and level number to
 * each LevelBtn. SetInfo rewrites the string after a play, stores it in GameManager and
 * PlayerPrefs, and redraws the buttons. Awake wires all four ScrollPages to OnScrollPageChanged,
 * which draws the current and total page numbers as digit sprites.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Level : MonoBehaviour {

	public ScrollPage scrollPage1;
	public ScrollPage scrollPage2;
	public ScrollPage scrollPage3;
	public ScrollPage scrollPage4;
	public List<GameObject> m_pageList;
	public List<GameObject> m_pageList1;
	public List<GameObject> m_pageList2;
	public List<GameObject> m_pageList3;
	/// <summary>
	/// Indexed as [page][slot]: one inner list of button objects per page, 16 slots per page as
	/// GetInfo assumes.
	/// </summary>
	public List<List<GameObject>> m_lvList = new List<List<GameObject>>();
	public Image m_frontShi;
	public Image m_frontGe;
	public Image m_backShi;
	public Image m_backGe;
	public GameObject type1;
	public GameObject type2;
	public GameObject type3;
	public GameObject type4;
	[HideInInspector]
	public List<string> m_infoList;
	private int m_currentPageNum;
	/// <summary>
	/// Set from the level count in SetList, then replaced by the scroll page's own count whenever a
	/// page changes.
	/// </summary>
	private int m_totalPageNum;
	private int tempType;
	private int m_entryNum;
	
	void Awake ()
	{
		scrollPage1.OnPageChanged = OnScrollPageChanged;
		scrollPage2.OnPageChanged = OnScrollPageChanged;
		scrollPage3.OnPageChanged = OnScrollPageChanged;
		scrollPage4.OnPageChanged = OnScrollPageChanged;
	}

	void Start () {
		m_currentPageNum = 1;
	}
	/// <summary>
	/// Must run before GetInfo, which indexes m_lvList. An m_levelType outside 1 to 4 leaves the
	/// page list empty and parses no string.
	/// </summary>
	public void SetList()
	{
		List<GameObject> m_pageTemp = new List<GameObject>();
        if(GameManager.instance.m_levelType == 1)
		{
			m_pageTemp = m_pageList;
			// Rounds up to whole pages of 16; for example, 33 levels give ceil(2.06) = 3 pages.
			m_totalPageNum = Mathf.CeilToInt(GameManager.instance.m_lvList1.Count/16f);
		}
		else if(GameManager.instance.m_levelType == 2)
		{
			m_pageTemp = m_pageList1;
			m_totalPageNum = Mathf.CeilToInt(GameManager.instance.m_lvList2.Count/16f);
		}
		else if(GameManager.instance.m_levelType == 3)
		{
			m_pageTemp = m_pageList2;
			m_totalPageNum = Mathf.CeilToInt(GameManager.instance.m_lvList3.Count/16f);
		}
		else if(GameManager.instance.m_levelType == 4)
		{
			m_pageTemp = m_pageList3;
			m_totalPageNum = Mathf.CeilToInt(GameManager.instance.m_lvList4.Count/16f);
		}
		// Cleared first so pages from a previously shown type do not remain ahead of the new ones.
		m_lvList.Clear ();
		for(int i = 0;i<m_pageTemp.Count;i++)
		{
			m_lvList.Add(m_pageTemp[i].GetComponent<LevelPage>().m_itemList);
		}

		if(GameManager.instance.m_levelType == 1)
		{
			GetInfo (GameManager.instance.info1,1);
		}
		else if(GameManager.instance.m_levelType == 2)
		{
			GetInfo (GameManager.instance.info2,1);
		}
		else if(GameManager.instance.m_levelType == 3)
		{
			GetInfo (GameManager.instance.info3,1);
		}
		else if(GameManager.instance.m_levelType == 4)
		{
			GetInfo (GameManager.instance.info4,1);
		}
	}
	/// <summary>
	/// With type 0 only the first 16 entries are applied; any other type applies every entry in the
	/// string.
	/// </summary>
	public void GetInfo(string info,int type = 0)
	{
		m_infoList.Clear ();
		string[] tempList = info.Split('/');

		for(int i = 0;i<tempList.Length;i++)
		{
			m_infoList.Add(tempList[i]);
		}
		if(type == 0)
		{
			m_entryNum = 16;
		}
		else
		{
			m_entryNum = m_infoList.Count;
		}
		for(int i = 0;i<m_entryNum;i++)
		{
			string[] tempInfo = m_infoList[i].Split('.');

			// Each entry needs three dot-separated integers, or int.Parse throws.
			int tempLevel = int.Parse(tempInfo[0]);
			int tempScore = int.Parse (tempInfo[1]);
			bool tempIslock = false;

			int tempT = int.Parse (tempInfo[2]);
			// A flag of 1 means unlocked; any other value shows the button as locked.
			if(tempT == 1)
			{
				tempIslock = false;
			}
			else
			{
				tempIslock = true;
			}
			// Maps a 1-based level number to page and slot; for example, level 20 gives page
			// (19)/16 = 1 and slot 19 - 16 = 3.
			int tempIndex1 = (tempLevel-1)/16;
			int tempIndex2 = tempLevel-1-tempIndex1*16;
			m_lvList[tempIndex1][tempIndex2].GetComponent<LevelBtn>().GetInfo(tempIslock,tempScore,tempLevel);
		}
	}
	/// <summary>
	/// Rebuilds the progress string for the current type, raising a stored score and setting a lock
	/// flag, then persists and redraws.
	/// </summary>
	public void SetInfo(int lv,int score,int islock)
	{
		string tempString = string.Empty;
		string tempOldString = string.Empty;
        if (GameManager.instance.m_levelType == 1)
		{
			tempOldString = GameManager.instance.info1;
		}
		else if(GameManager.instance.m_levelType == 2)
		{
			tempOldString = GameManager.instance.info2;
		}
		else if(GameManager.instance.m_levelType == 3)
		{
			tempOldString = GameManager.instance.info3;
		}
		else if(GameManager.instance.m_levelType == 4)
		{
			tempOldString = GameManager.instance.info4;
		}

		string[] tempList = tempOldString.Split('/');
		m_infoList.Clear ();
		for(int i = 0;i<tempList.Length;i++)
		{
			m_infoList.Add(tempList[i]);
		}
		for(int i = 0;i<m_infoList.Count;i++)
		{
			string[] tempInfo = m_infoList[i].Split('.');
			// Entries are matched by position, not by their level field. Index lv-1 is the played
			// level, whose score only ever rises. Index lv is the following level, which receives
			// the islock flag.
			if(i+1 == lv)
			{
				if(int.Parse(tempInfo[1]) < score)
				{
					tempInfo[1] = ""+score;
				}
			}
			else if(i == lv)
			{
				tempInfo[2] = ""+islock;
			}

			// The last entry gets no trailing '/', so the rebuilt string keeps the same format
			// that Split expects.
			if(i != m_infoList.Count-1)
			{
				tempString += tempInfo[0] + "." + tempInfo[1] + "." + tempInfo[2] + "/";
			}
			else
			{
				tempString += tempInfo[0] + "." + tempInfo[1] + "." + tempInfo[2];
			}
		}
        // Saved under PlayerPrefs key "lvInfo" plus the type number, in step with the GameManager
        // copy.
        if (GameManager.instance.m_levelType == 1)
		{
			GameManager.instance.info1 = tempString;
			PlayerPrefs.SetString("lvInfo1",tempString);
		}
		else if(GameManager.instance.m_levelType == 2)
		{
			GameManager.instance.info2 = tempString;
			PlayerPrefs.SetString("lvInfo2",tempString);
		}
		else if(GameManager.instance.m_levelType == 3)
		{
			GameManager.instance.info3 = tempString;
			PlayerPrefs.SetString("lvInfo3",tempString);
		}
		else if(GameManager.instance.m_levelType == 4)
		{
			GameManager.instance.info4 = tempString;
			PlayerPrefs.SetString("lvInfo4",tempString);
		}
		// Reapplies every entry so the changed buttons show their new score and lock state at
		// once.
		GetInfo (tempString,1);
	}
	/// <summary>
	/// Returns the score of the entry at position lv-1, or 0 when no such entry exists. As a side
	/// effect it refills m_infoList.
	/// </summary>
	public int GetScoreByLv(int lv)
	{
		int tempNum = 0;
		string tempOldString = string.Empty;
        if (GameManager.instance.m_levelType == 1)
		{
			tempOldString = GameManager.instance.info1;
		}
		else if(GameManager.instance.m_levelType == 2)
		{
			tempOldString = GameManager.instance.info2;
		}
		else if(GameManager.instance.m_levelType == 3)
		{
			tempOldString = GameManager.instance.info3;
		}
		else if(GameManager.instance.m_levelType == 4)
		{
			tempOldString = GameManager.instance.info4;
		}
		
		string[] tempList = tempOldString.Split('/');
		m_infoList.Clear ();
		for(int i = 0;i<tempList.Length;i++)
		{
			m_infoList.Add(tempList[i]);
		}
		for(int i = 0;i<m_infoList.Count;i++)
		{
			string[] tempInfo = m_infoList[i].Split('.');
			if(i+1 == lv)
			{
				tempNum = int.Parse(tempInfo[1]);
			}
		}
		return tempNum;
	}
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Digits are drawn from numLists at index digit + 30.
	/// </summary>
	public void OnScrollPageChanged (int pageCount, int currentPageIndex)
	{
		m_currentPageNum = currentPageIndex + 1;
		m_totalPageNum = pageCount;
		if(m_currentPageNum <10)
		{
			// Page numbers below 10 use only the units image and hide the tens image.
			m_frontGe.sprite = GameManager.instance.uiManager.numLists[m_currentPageNum+30];
			m_frontShi.gameObject.SetActive(false);
		}
		else
		{
			m_frontShi.gameObject.SetActive(true);
			// For page 12 the tens digit is (12 - 2)/10 = 1 and the units digit is 2.
			m_frontShi.sprite = GameManager.instance.uiManager.numLists[(m_currentPageNum - m_currentPageNum%10)/10+30];
			m_frontGe.sprite = GameManager.instance.uiManager.numLists[m_currentPageNum%10+30];
		}


		// For a one-digit total, the single digit goes into m_backShi and m_backGe is hidden.
		if(m_totalPageNum <10)
		{
			m_backShi.sprite = GameManager.instance.uiManager.numLists[m_totalPageNum+30];
			m_backGe.gameObject.SetActive(false);
		}
		else
		{
			m_backShi.sprite = GameManager.instance.uiManager.numLists[(m_totalPageNum - m_totalPageNum%10)/10+30];
			m_backGe.gameObject.SetActive(true);
			m_backGe.sprite = GameManager.instance.uiManager.numLists[m_totalPageNum%10+30];
		}
	}
}
