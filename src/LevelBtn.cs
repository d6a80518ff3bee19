/*
 * Drives one level button: GetInfo stores the level number and score, switches between the lock
 * and unlock objects, draws the number as up to three digit sprites and shows a star count equal
 * to the score. Digit sprites come from GameManager.instance.uiManager.numLists at index digit +
 * 20, with each digit image repositioned so the number stays laid out for its width.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBtn : MonoBehaviour {

	public Image m_lock;
	public GameObject m_unLock;
	public Image m_lvGe;
	public Image m_lvShi;
	public Image m_lvBai;
	public Image m_start1;
	public Image m_start2;
	public Image m_start3;
	private int m_levelNum;
	private int m_starNum;
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public int GetLevel()
	{
		return m_levelNum;
	}
	public int GetStarNum()
	{
		return m_starNum;
	}
	/// <summary>
	/// Called by Level.GetInfo for every entry it applies; the stored values are what GetLevel and
	/// GetStarNum later return.
	/// </summary>
	public void GetInfo(bool isLock,int score,int lv)
	{
		m_levelNum = lv;
		m_starNum = score;
		m_lock.gameObject.SetActive(isLock);
		m_unLock.SetActive(!isLock);
		SetLvNum(lv);
		ShowStar(score);
	}
	private void SetLvNum(int lv)
	{
		// The three ranges do not overlap, so exactly one branch runs for any lv; a level of 0 or
		// below still takes this first branch.
		if(lv <10)
		{
			m_lvGe.sprite = GameManager.instance.uiManager.numLists[lv+20];
			m_lvGe.GetComponent<RectTransform>().localPosition = new Vector3(2.6f,33.5f,0);
			m_lvShi.gameObject.SetActive(false);
			m_lvBai.gameObject.SetActive(false);
		}
		// For level 47, the units digit is 7 and the tens digit is (47 - 7)/10 = 4, with the units
		// image moved right to make room.
		if(lv >=10 && lv <100)
		{
			int g = lv%10;
			int s = (lv - g)/10;
			m_lvGe.sprite = GameManager.instance.uiManager.numLists[g+20];
			m_lvGe.GetComponent<RectTransform>().localPosition = new Vector3(30.8f,33.5f,0);
			m_lvShi.sprite = GameManager.instance.uiManager.numLists[s+20];
			m_lvShi.GetComponent<RectTransform>().localPosition = new Vector3(-17.5f,33.5f,0);
			m_lvShi.gameObject.SetActive(true);
			m_lvBai.gameObject.SetActive(false);
		}
		// For level 125, the units digit is 5, the tens digit is (25 - 5)/10 = 2 and the hundreds
		// digit is (125 - 20 - 5)/100 = 1.
		if(lv >=100)
		{
			int g = lv%100%10;
			int s = (lv%100 - g)/10;
			int b = (lv - s*10 - g)/100;
			m_lvGe.sprite = GameManager.instance.uiManager.numLists[g+20];
			m_lvGe.GetComponent<RectTransform>().localPosition = new Vector3(53f,33.5f,0);
			m_lvShi.sprite = GameManager.instance.uiManager.numLists[s+20];
			m_lvShi.GetComponent<RectTransform>().localPosition = new Vector3(2.6f,33.5f,0);
			m_lvBai.sprite = GameManager.instance.uiManager.numLists[b+20];
			m_lvBai.GetComponent<RectTransform>().localPosition = new Vector3(-48f,33.5f,0);
			m_lvShi.gameObject.SetActive(true);
			m_lvBai.gameObject.SetActive(true);
		}

	}

	/// <summary>
	/// All stars are hidden first, so a score outside 1 to 3 shows none and no earlier stars remain
	/// visible.
	/// </summary>
	private void ShowStar(int score)
	{
		m_start1.gameObject.SetActive(false);
		m_start2.gameObject.SetActive(false);
		m_start3.gameObject.SetActive(false);
		if(score == 1)
		{
			m_start1.gameObject.SetActive(true);
		}
		else if(score == 2)
		{
			m_start1.gameObject.SetActive(true);
			m_start2.gameObject.SetActive(true);
		}
		else if(score == 3)
		{
			m_start1.gameObject.SetActive(true);
			m_start2.gameObject.SetActive(true);
			m_start3.gameObject.SetActive(true);
		}
	}
}
