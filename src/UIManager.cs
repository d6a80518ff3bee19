/*
 * Drives the game's screens and in-game controls by toggling panels and forwarding the work to the
 * GameManager singleton. Players reach play in two ways. ChoiceMode and ChoiceLv pick a level
 * (m_ChoiceType 1), and StartGuanQia spawns its prefab when the start panel is dismissed.
 * StartBtnClick starts the dice mode (m_ChoiceType 2), and ShaiziOver starts the game 3 seconds
 * later. During play, InitBlockButtonList builds the row of piece buttons, ChouseBlock and its
 * neighbours swap the current piece, DownBlock drops it and BackBlock lifts the last dropped piece
 * back. Timed steps run through Invoke and iTween callbacks by method name, so those names must
 * stay as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIManager : MonoBehaviour
{
	public GameObject startGame;
	public GameObject m_shaizi;
	public GameObject m_GuanQia;
	public GameObject inGame;
	public GameObject m_choiceModeGo;

	public GameObject ban;

	public GameObject option;

	public GameObject quit;

	public GameObject about;

	public GameObject over;

	public GameObject m_other;

	public GameObject m_lvOver;

	public GameObject m_lvStart;

	public GameObject m_lvEff;

	public Button m_normal;
	public Button m_hard;
	public Button m_hell;
	public Button m_random;

	public Image soundOpen;

	public Image soundOff;

	public Image soundPoint;

	public Image m_lvNumGe;
	public Image m_lvNumShi;
	public Image m_lvNumBai;
	public Image fade;

	public Image m_shaizi1;
	public Image m_shaizi2;
	public Image m_shaiziOver1;
	public Image m_shaiziOver2;
	public GameObject m_youWin;

	/// <summary>
	/// Indexed directly by the two values given to ShowCubeList, so both must be valid indices here
	/// and in m_shaiziOverList.
	/// </summary>
	public List<GameObject> m_cubeList;
	public List<Sprite> m_shaiziOverList;
	/// <summary>
	/// Digit sprites read at fixed offsets: index 40 plus a digit is used for the in-game level
	/// number and the best-time display, and index 60 plus a digit for the level start panel. The
	/// list must therefore hold at least 70 entries.
	/// </summary>
	public List<Sprite> numLists;
	public List<Button> blockButtonList;

	public Image minOne;
	public Image minTwo;
	public Image secOne;
	public Image secTwo;

	public Image wrongText;

	public Button m_leftBtn;
	public Image bigHelpImg;

	public GameObject jiugong;
	[HideInInspector]
	public bool isHelp1 = false;

	private bool isHelp2 = false;
	[HideInInspector]
	public bool isHelp3 = false;
	[HideInInspector]
	public int fastDragPage = 0;

	public Image m_star1;
	public Image m_star2;
	public Image m_star3;

	public Image m_startStar1;
	public Image m_startStar2;
	public Image m_startStar3;
	public GameObject m_nowlevel;
	public Image m_numGe;
	public Image m_numShi;
	public Image m_numBai;

	//timeBtn
	public GameObject m_topTime;
	public Image m_secGe;
	public Image m_secShi;
	public Image m_minGe;
	public Image m_minShi;

	public List<Image> timeList = new List<Image>();

	/// <summary>
	/// Buttons currently shown in the row, in display order. Each one is bound through
	/// BlockButton.tagetGO to a piece waiting in showBlocksList.
	/// </summary>
	[HideInInspector]
	public List<Button> showButtonList = new List<Button>();
	/// <summary>
	/// Hidden buttons. The last entry is the button of the piece that is currently active, and
	/// ChouseBlock swaps it back into the row.
	/// </summary>
	[HideInInspector]
	public List<Button> removeButtonList = new List<Button>();

	public Sprite m_gang;

	public Image m_typeEasy;
	public Image m_typeNormal;
	public Image m_typeHard;
	public Image m_typeHell;

	public Image m_normalLock;
	public Image m_hardLock;
	public Image m_hellLock;
	public Sprite m_randomLock;
	public Sprite m_randomUnlock;

	public GameObject m_tishi1;
	public GameObject m_tishi2;
	public GameObject m_tishi3;
	public GameObject m_tishi4;

	public GameObject m_readyStart;

	public GameObject xinShouHelp1;
	public GameObject xinShouHelp2;
	public GameObject xinShouHelp3;

	public Image m_mohu;

	private int tempType;

	void Start()
	{

	}

	/// <summary>
	/// Runs every frame, so each rule below is re-applied continuously rather than only when a
	/// panel changes.
	/// </summary>
	void Update()
	{
		// While the ban overlay is up, the GameManager timer is forced off every frame. Only
		// CloseBan turns it back on after hiding the overlay.
		if (ban.activeSelf)
		{
			GameManager.instance.startTime = false;
		}
		
		// Any left click, anywhere on screen, dismisses the enlarged help image that HelpImage
		// opened.
		if (Input.GetMouseButtonDown(0) && bigHelpImg.gameObject.activeSelf)
		{
			bigHelpImg.gameObject.SetActive(false);
		}

		// Keeps jiugong's visibility matched to m_other, so anything that shows or hides m_other
		// also shows or hides jiugong within one frame.
		if (jiugong.activeSelf != m_other.activeSelf)
		{
			jiugong.SetActive(m_other.activeSelf);
		}

		// On Android the back key maps to KeyCode.Escape. Here it only opens the quit dialog, and
		// QuitApp or CloseQuit decide what happens next.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			quit.SetActive(true);
		}

	}

	private int m_cubeNum1;
	private int m_cubeNum2;
	/// <summary>
	/// Moves to the piece after the current one in showBlocksList.
	/// </summary>
	public void NextBlock()
	{
		ChouseNearBlock(1);
	}

	/// <summary>
	/// Taps the button of the piece step places after the current one in showBlocksList, as a tap
	/// on it would, so the row and the landing stay in step. Nothing happens past either end.
	/// </summary>
	private void ChouseNearBlock(int step)
	{
		int index = GameManager.instance.showBlocksList.IndexOf(GameManager.instance.currentBlock) + step;
		if (index < 0 || index >= GameManager.instance.showBlocksList.Count)
		{
			return;
		}
		for (int i = 0; i < showButtonList.Count; i++)
		{
			if (showButtonList[i].GetComponent<BlockButton>().tagetGO == GameManager.instance.showBlocksList[index])
			{
				ChouseBlock(showButtonList[i]);
				return;
			}
		}
	}

	/// <summary>
	/// Builds the row of piece buttons. i and j are indices into blockButtonList whose buttons are
	/// left out. In level mode, every index listed in m_currentArrDown is also left out. Removal by
	/// index keeps later positions stable only when higher indices go first, so the branches below
	/// remove i and j before any listed index that lies beneath them. This relies on i being
	/// greater than j and on the listed entries coming in descending order.
	/// </summary>
	public void InitBlockButtonList(int i, int j)
	{
		List<Button> tempList = new List<Button>();
		// All pool buttons start hidden. Only those left in tempList are shown again below.
		foreach (Button tempBtn in blockButtonList)
		{
			tempList.Add(tempBtn);
			tempBtn.gameObject.SetActive(false);
		}
		bool haveI = false;
		bool haveJ = false;
		

		if (GameManager.instance.m_ChoiceType == 1)
		{
			for (int index = 0; index < GameManager.instance.m_currentArrDown.Length; index++) {
				// Entries above i can go at once because nothing above them has been removed yet.
				if (int.Parse(GameManager.instance.m_currentArrDown [index]) > i) {
					tempList.RemoveAt(int.Parse(GameManager.instance.m_currentArrDown [index]));
				} else if (int.Parse(GameManager.instance.m_currentArrDown[index]) < i && int.Parse(GameManager.instance.m_currentArrDown[index]) > j) {
					if (!haveI) {
						haveI = true;
						tempList.RemoveAt (i);
					}
					tempList.RemoveAt (int.Parse (GameManager.instance.m_currentArrDown [index]));
				} else if (int.Parse (GameManager.instance.m_currentArrDown [index]) < j) {
					if (!haveI) {
						haveI = true;
						tempList.RemoveAt (i);
					}
					if (!haveJ) {
						haveJ = true;
						tempList.RemoveAt (j);
					}
					tempList.RemoveAt (int.Parse (GameManager.instance.m_currentArrDown [index]));
				}
			}


			// i and j are removed here if no entry fell below them. j always goes after i and after
			// every index above j, so earlier removals never shift it.
			if (!haveI)
			{
				haveI = true;
				tempList.RemoveAt (i);
			}
			if (!haveJ)
			{
				haveJ = true;
				tempList.RemoveAt (j);
			}
		}
		else
		{
			// In the dice mode only i and j are left out. Removing i first leaves j's position
			// unchanged when j is below i. Example: with 8 buttons, i=5 and j=2, tempList keeps
			// the original buttons 0, 1, 3, 4, 6 and 7.
			tempList.RemoveAt(i);
			tempList.RemoveAt(j);
		}
			

		
		// Each remaining button joins the row, except the one at position currentNum. That button
		// is hidden, bound to showBlocksList[0] and parked in removeButtonList as the current
		// piece's button. Continuing the example with currentNum 0, original button 0 is hidden
		// and the other five are shown.
		foreach (Button m_bt in tempList)
		{
			showButtonList.Add(m_bt);
			m_bt.gameObject.SetActive(true);
			if (m_bt == tempList[GameManager.instance.currentNum])
			{
				m_bt.gameObject.SetActive(false);
				m_bt.GetComponent<BlockButton>().tagetGO = GameManager.instance.showBlocksList[0];
				showButtonList.Remove(m_bt);
				removeButtonList.Add(m_bt);
			}
		}

		// The row buttons take the pieces after the first one in order, so button k maps to
		// showBlocksList[k + 1]. In the example the five row buttons get pieces 1 to 5.
		for (int k = 0; k < showButtonList.Count; k++)
		{
			showButtonList[k].GetComponent<BlockButton>().tagetGO = GameManager.instance.showBlocksList[k + 1];
		}

		ButtonListPos();
	}

	/// <summary>
	/// Lays the row out horizontally, 150 units apart at y 3, with a starting x chosen per count.
	/// Example for five buttons: -311, -161, -11, 139 and 289. A count above six matches no case
	/// and leaves every button where it was.
	/// </summary>
	public void ButtonListPos()
	{
		if (showButtonList.Count == 0)
		{
			return;
		}
			
		for (int i = 0; i < showButtonList.Count; i++)
		{
			switch (showButtonList.Count)
			{
				case 1:
					showButtonList[i].GetComponent<RectTransform>().localPosition = new Vector3(0f, 3f, 0f);
					break;
				case 2:
					showButtonList[i].GetComponent<RectTransform>().localPosition = new Vector3(-61f + i * 150f, 3f, 0f);
					break;
				case 3:
					showButtonList[i].GetComponent<RectTransform>().localPosition = new Vector3(-185f + i * 150f, 3f, 0f);
					break;
				case 4:
					showButtonList[i].GetComponent<RectTransform>().localPosition = new Vector3(-243f + i * 150f, 3f, 0f);
					break;
				case 5:
					showButtonList[i].GetComponent<RectTransform>().localPosition = new Vector3(-311f + i * 150f, 3f, 0f);
					break;
				case 6:
					showButtonList[i].GetComponent<RectTransform>().localPosition = new Vector3(-377f + i * 150f, 3f, 0f);
					break;
			}
		}
	}

	/// <summary>
	/// Dice roll: plays the rolling sound, then shows the results after 0.5s and plays the landing
	/// sound at 1.7s. i and j are kept in m_cubeNum1 and m_cubeNum2 because Invoke cannot pass
	/// arguments.
	/// </summary>
	public void ShowCubeList(int i, int j)
	{
        m_shaizi1.gameObject.SetActive(true);
        m_shaizi2.gameObject.SetActive(true);
		m_cubeNum1 = i;
		m_cubeNum2 = j;
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(8);
		}
		// ShowShaiZiOver uses m_cubeNum1 and m_cubeNum2, so a second call within 0.5s overwrites
		// the values the first call's pending reveal will read.
		Invoke("ShowShaiZiOver", 0.5f);
		Invoke("ShowOutSound", 1.7f);
	}

	/// <summary>
	/// Replaces the rolling images with the result images at the same screen positions and shows
	/// the matching cube objects. ShaiziOver hides them again.
	/// </summary>
	void ShowShaiZiOver()
	{
		m_cubeList[m_cubeNum1].SetActive(true);
		m_cubeList[m_cubeNum2].SetActive(true);
		m_shaiziOver1.gameObject.SetActive(true);
		m_shaiziOver2.gameObject.SetActive(true);

		m_shaizi1.gameObject.SetActive(false);
		m_shaizi2.gameObject.SetActive(false);

		m_shaiziOver1.sprite = m_shaiziOverList[m_cubeNum1];
		m_shaiziOver2.sprite = m_shaiziOverList[m_cubeNum2];

		m_shaiziOver1.transform.position = m_shaizi1.transform.position;
		m_shaiziOver2.transform.position = m_shaizi2.transform.position;
	}

	void ShowOutSound()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(9);
		}
	}

	/// <summary>
	/// Leaves the title screen for the mode picker. Clearing the EventSystem selection stops the
	/// clicked button from staying highlighted.
	/// </summary>
	public void GuanQia()
	{
		EventSystem.current.SetSelectedGameObject(null);
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(1);
		}
		startGame.SetActive(false);
		m_GuanQia.SetActive(false);
		m_other.SetActive(false);
		m_choiceModeGo.SetActive(true);
		RefreshModeBtn();
        m_mohu.gameObject.SetActive(true);
	}

	List<string> m_infoList = new List<string>();
	/// <summary>
	/// Refreshes the lock state of the mode buttons on every visit to the mode picker, so progress
	/// gained since the last visit is shown. Each lock is both drawn and enforced through
	/// Button.interactable.
	/// </summary>
	private void RefreshModeBtn()
	{
		// Each mode unlocks when a given entry of the progress string is unlocked. Normal needs level
		// 4 of info1, Hard needs level 4 of info2, Hell needs level 4 of info3, and Random needs
		// level 2 of info3.
		if (GetInfo(GameManager.instance.info1, 4))
		{
			m_normalLock.gameObject.SetActive(false);
			m_normal.interactable = true;
		}
		else
		{
			m_normalLock.gameObject.SetActive(true);
			m_normal.interactable = false;
		}
		if (GetInfo(GameManager.instance.info3, 2))
		{
			// The Random button has no lock overlay. Its own sprite is swapped between the locked
			// and unlocked images instead.
			m_random.GetComponent<Image>().sprite = m_randomUnlock;
			m_random.interactable = true;
		}
		else
		{
			m_random.GetComponent<Image>().sprite = m_randomLock;
			m_random.interactable = false;
		}
		if (GetInfo(GameManager.instance.info2, 4))
		{
			m_hardLock.gameObject.SetActive(false);
			m_hard.interactable = true;
		}
		else
		{
			m_hardLock.gameObject.SetActive(true);
			m_hard.interactable = false;
		}
		if (GetInfo(GameManager.instance.info3, 4))
		{
			m_hellLock.gameObject.SetActive(false);
			m_hell.interactable = true;
		}
		else
		{
			m_hellLock.gameObject.SetActive(true);
			m_hell.interactable = false;
		}
	}

	/// <summary>
	/// info is a '/'-separated list of records, each with at least three '.'-separated fields. The
	/// third field set to 1 means unlocked. lv is 1-based. A short list, a short record or a
	/// non-numeric field throws.
	/// </summary>
	private bool GetInfo(string info, int lv)
	{
		// m_infoList is a shared buffer that is cleared on each call, so it only ever holds the
		// records of the latest info string. Example: for "a.b.1/a.b.0" and lv 1, the first record
		// splits into three fields, the third field parses to 1 and the method returns true.
		m_infoList.Clear();
		string[] tempArr = info.Split('/');
		for (int index = 0; index < tempArr.Length; index++)
		{
			m_infoList.Add(tempArr[index]);
		}

		string[] infoArr = m_infoList[lv - 1].Split('.');

        bool isUnlock = false;
		int value = int.Parse(infoArr[2]);
		if (value == 1)
		{
            isUnlock = true;
		}
		else
		{
            isUnlock = false;
        }
		return isUnlock;
	}

	/// <summary>
	/// Opens the start panel for the level whose button was pressed. GetLevel is 1-based and stored
	/// as such, while JiexiString receives the 0-based index.
	/// </summary>
	public void ChoiceLv(GameObject parent)
	{

		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		int lv = parent.GetComponent<LevelBtn>().GetLevel();
		GameManager.instance.m_currentLvNum = lv;
		GameManager.instance.JiexiString(lv - 1);
		xinShouHelp1.SetActive(false);
		xinShouHelp2.SetActive(false);
		xinShouHelp3.SetActive(false);
		inGame.SetActive(true);
		m_other.SetActive(false);
		m_nowlevel.SetActive(true);
		SetLvImgStart(lv);
		SetLvImg(lv);

		// Showing ban pauses the GameManager timer through Update until the start panel is
		// dismissed.
		ban.SetActive(true);

		// Shows the best star count already earned for this level. A value outside 0 to 3 matches
		// no branch and leaves the stars as they were.
		int num = parent.GetComponent<LevelBtn>().GetStarNum();
		if (num == 0)
		{
			m_startStar1.gameObject.SetActive(false);
			m_startStar2.gameObject.SetActive(false);
			m_startStar3.gameObject.SetActive(false);
		}
		else if (num == 1)
		{
			m_startStar1.gameObject.SetActive(true);
			m_startStar2.gameObject.SetActive(false);
			m_startStar3.gameObject.SetActive(false);
		}
		else if (num == 2)
		{
			m_startStar1.gameObject.SetActive(true);
			m_startStar2.gameObject.SetActive(true);
			m_startStar3.gameObject.SetActive(false);
		}
		else if (num == 3)
		{
			m_startStar1.gameObject.SetActive(true);
			m_startStar2.gameObject.SetActive(true);
			m_startStar3.gameObject.SetActive(true);
		}
		m_lvStart.SetActive(true);
		m_GuanQia.gameObject.SetActive(false);
	}

	public void QuitApp()
	{
		Application.Quit();
	}

	public void CloseQuit()
	{
		quit.SetActive(false);
	}

	/// <summary>
	/// Dismisses the level start panel and spawns the level prefab for the current mode and level.
	/// The prefab lists are indexed by m_currentLvNum - 1.
	/// </summary>
	public void StartGuanQia()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}

		// Loads an interstitial ahead of time when ads are switched on and none is ready, so
		// AdWait can show it after a three-star finish.
		if (!GameManager.instance.ad.isInterstitialReady() && int.Parse(GameManager.instance.m_showAd) == 1)
		{
			GameManager.instance.ad.loadInterstitial();
		}
		
		ban.SetActive(false);
		m_lvStart.SetActive(false);
		
		if (GameManager.instance.m_levelType == 1)
		{
			GameManager.instance.m_DownGo = Instantiate(GameManager.instance.m_lvList1[GameManager.instance.m_currentLvNum - 1]);
			// The first three levels of the first mode show a tutorial hint 2.2s after start.
			// Level 2 shows the third hint and level 3 shows the second. Any other level clears
			// all three hint flags.
			if (GameManager.instance.m_currentLvNum == 1)
			{
				Invoke("WaitSH1", 2.2f);
			}
			else if (GameManager.instance.m_currentLvNum == 2)
			{
				Invoke("WaitSH2", 2.2f);
			}
			else if (GameManager.instance.m_currentLvNum == 3)
			{
				Invoke("WaitSH3", 2.2f);
			}
			else
			{
				isHelp1 = false;
				isHelp2 = false;
				isHelp3 = false;
			}
		}
		else if (GameManager.instance.m_levelType == 2)
		{
			GameManager.instance.m_DownGo = Instantiate(GameManager.instance.m_lvList2[GameManager.instance.m_currentLvNum - 1]);
		}
		else if (GameManager.instance.m_levelType == 3)
		{
			GameManager.instance.m_DownGo = Instantiate(GameManager.instance.m_lvList3[GameManager.instance.m_currentLvNum - 1]);
		}
		else if (GameManager.instance.m_levelType == 4)
		{
			GameManager.instance.m_DownGo = Instantiate(GameManager.instance.m_lvList4[GameManager.instance.m_currentLvNum - 1]);
		}
		// Places the spawned level under parentObj with no rotation relative to it.
		GameManager.instance.m_DownGo.transform.parent = GameManager.instance.parentObj.transform;
		GameManager.instance.m_DownGo.transform.localEulerAngles = Vector3.zero;
		
		// GameStart runs before m_other is shown, so jiugong becomes visible on the next Update.
		GameManager.instance.GameStart();
		m_other.SetActive(true);
        m_mohu.gameObject.SetActive(false);
	}

	void WaitSH1()
	{
		xinShouHelp1.SetActive(true);
		xinShouHelp2.SetActive(false);
		xinShouHelp3.SetActive(false);
		isHelp1 = true;
	}

	void WaitSH2()
	{
		xinShouHelp1.SetActive(false);
		xinShouHelp2.SetActive(false);
		xinShouHelp3.SetActive(true);
		isHelp3 = true;
	}

	void WaitSH3()
	{
		xinShouHelp1.SetActive(false);
		xinShouHelp2.SetActive(true);
		xinShouHelp3.SetActive(false);
		isHelp2 = true;
	}

	/// <summary>
	/// Draws the in-game level number one digit per image, using sprites at offset 40. Example: lv
	/// 237 gives geLv = 37 % 10 = 7, shiLv = (37 - 7) / 10 = 3 and baiLv = (237 - 30 - 7) / 100 =
	/// 2. A level of 1000 or more sets no sprite and leaves all three images shown with their
	/// previous sprites.
	/// </summary>
	private void SetLvImg(int lv)
	{
		m_numGe.gameObject.SetActive(true);
		m_numShi.gameObject.SetActive(true);
		m_numBai.gameObject.SetActive(true);

		if (lv < 10)
		{
			m_numGe.sprite = numLists[lv + 40];
			m_numShi.gameObject.SetActive(false);
			m_numBai.gameObject.SetActive(false);
		}
		else if (lv >= 10 && lv < 100)
		{
			int geLv = lv % 10;
			int shiLv = (lv - geLv) / 10;

			m_numGe.sprite = numLists[geLv + 40];

			m_numShi.sprite = numLists[shiLv + 40];
			
			m_numBai.gameObject.SetActive(false);
		}
		else if (lv >= 100 && lv < 1000)
		{
			int geLv = (lv % 100) % 10;
			int shiLv = ((lv % 100) - geLv) / 10;
			int baiLv = (lv - shiLv * 10 - geLv) / 100;

			m_numGe.sprite = numLists[geLv + 40];

			m_numShi.sprite = numLists[shiLv + 40];

			m_numBai.sprite = numLists[baiLv + 40];
		}
	}

	/// <summary>
	/// Same split as SetLvImg, but uses the sprites at offset 60 and centres the digits. A single
	/// digit sits at x 0, two digits at ±34 and three digits at -68, 0 and 68.
	/// </summary>
	private void SetLvImgStart(int lv)
	{
		m_lvNumGe.gameObject.SetActive(true);
		m_lvNumShi.gameObject.SetActive(true);
		m_lvNumBai.gameObject.SetActive(true);

		if (lv < 10)
		{
			m_lvNumGe.sprite = numLists[lv + 60];
			m_lvNumGe.transform.localPosition = new Vector3(0f, 27f, 0f);
			m_lvNumShi.gameObject.SetActive(false);
			m_lvNumBai.gameObject.SetActive(false);
		}
		else if (lv >= 10 && lv < 100)
		{
			int geLv = lv % 10;
			int shiLv = (lv - geLv) / 10;

			m_lvNumGe.sprite = numLists[geLv + 60];
			m_lvNumGe.transform.localPosition = new Vector3(34f, 27f, 0f);

			m_lvNumShi.sprite = numLists[shiLv + 60];
			m_lvNumShi.transform.localPosition = new Vector3(-34f, 27f, 0f);
			
			m_lvNumBai.gameObject.SetActive(false);
		}
		else if (lv >= 100 && lv < 1000)
		{
			int geLv = (lv % 100) % 10;
			int shiLv = ((lv % 100) - geLv) / 10;
			int baiLv = (lv - shiLv * 10 - geLv) / 100;

			m_lvNumGe.sprite = numLists[geLv + 60];
			m_lvNumGe.transform.localPosition = new Vector3(68f, 27f, 0f);

			m_lvNumShi.sprite = numLists[shiLv + 60];
			m_lvNumShi.transform.localPosition = new Vector3(0f, 27f, 0f);

			m_lvNumBai.sprite = numLists[baiLv + 60];
			m_lvNumBai.transform.localPosition = new Vector3(-68f, 27f, 0f);
		}
	}

	/// <summary>
	/// Tears down the finished run with QiutGame, then opens the start panel of the following level
	/// in the same mode.
	/// </summary>
	public void NextLv()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		QiutGame();
		startGame.SetActive(false);
		m_lvOver.SetActive(false);
		m_lvEff.SetActive(false);
		xinShouHelp1.SetActive(false);
		xinShouHelp2.SetActive(false);
		xinShouHelp3.SetActive(false);
		GameManager.instance.m_currentLvNum++;
		m_mohu.gameObject.SetActive(true);
		int lvCount = 0;
		
		if (GameManager.instance.m_levelType == 1)
		{
			lvCount = GameManager.instance.m_lvList1.Count;
		}
		else if (GameManager.instance.m_levelType == 2)
		{
			lvCount = GameManager.instance.m_lvList2.Count;
		}
		else if (GameManager.instance.m_levelType == 3)
		{
			lvCount = GameManager.instance.m_lvList3.Count;
		}
		else if (GameManager.instance.m_levelType == 4)
		{
			lvCount = GameManager.instance.m_lvList4.Count;
		}

		// Past the last level of the mode, the player returns to the mode picker instead. A level
		// type outside 1 to 4 leaves lvCount at 0, so that always happens.
		if (GameManager.instance.m_currentLvNum > lvCount)
		{
			ban.SetActive(false);
			m_lvStart.SetActive(false);
			m_GuanQia.SetActive(false);
			m_choiceModeGo.SetActive(true);
			RefreshModeBtn();
			m_other.SetActive(false);
			
			for (int i = 0; i < GameManager.instance.yanHuanList.Count; i++)
			{
				GameManager.instance.yanHuanList[i].SetActive(false);
			}
			
			return;
		}
		GameManager.instance.JiexiString(GameManager.instance.m_currentLvNum - 1);
		inGame.SetActive(true);
		m_other.SetActive(false);
		m_choiceModeGo.SetActive(false);
		m_nowlevel.SetActive(true);
		SetLvImgStart(GameManager.instance.m_currentLvNum);
		SetLvImg(GameManager.instance.m_currentLvNum);
		for (int i = 0; i < GameManager.instance.yanHuanList.Count; i++)
		{
			GameManager.instance.yanHuanList[i].SetActive(false);
		}
		ban.SetActive(true);

		// Unlike ChoiceLv, the earned stars come from the Level component, because no level button
		// is involved here.
		int num = m_GuanQia.GetComponent<Level>().GetScoreByLv(GameManager.instance.m_currentLvNum);
		if (num == 0)
		{
			m_startStar1.gameObject.SetActive(false);
			m_startStar2.gameObject.SetActive(false);
			m_startStar3.gameObject.SetActive(false);
		}
		else if (num == 1)
		{
			m_startStar1.gameObject.SetActive(true);
			m_startStar2.gameObject.SetActive(false);
			m_startStar3.gameObject.SetActive(false);
		}
		else if (num == 2)
		{
			m_startStar1.gameObject.SetActive(true);
			m_startStar2.gameObject.SetActive(true);
			m_startStar3.gameObject.SetActive(false);
		}
		else if (num == 3)
		{
			m_startStar1.gameObject.SetActive(true);
			m_startStar2.gameObject.SetActive(true);
			m_startStar3.gameObject.SetActive(true);
		}
		m_lvStart.SetActive(true);
		m_GuanQia.gameObject.SetActive(false);
	}

	public void PreviousBlock()
	{
		
		ChouseNearBlock(-1);
	}

	public void BackModeGo()
	{
		m_GuanQia.SetActive(false);
		m_choiceModeGo.SetActive(true);
		RefreshModeBtn();
	}

	/// <summary>
	/// canDown is cleared before BlockDown, so further presses do nothing until something sets it
	/// back. AnimationEnd is one place in this class that does.
	/// </summary>
	public void DownBlock()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		if (GameManager.instance.canDown)
		{
			GameManager.instance.canDown = false;
			GameManager.instance.BlockDown();
			GameManager.instance.m_pengzhuang = false;
		}

		if (isHelp1)
		{
			xinShouHelp1.SetActive(false);
			isHelp1 = false;
		}
	}

	/// <summary>
	/// Undoes the last drop. It only runs while a dropped piece exists and nothing is falling.
	/// </summary>
	public void BackBlock()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		if (GameManager.instance.removeBlocksList.Count > 0 && !GameManager.instance.isDown)
		{
			if (GameManager.instance.currentBlock)
			{
				GameManager.instance.currentBlock.SetActive(false);
			}
			// The piece is made kinematic, adding a Rigidbody first if it has none, so physics
			// does not act on it during the tween.
			if (!GameManager.instance.removeBlocksList[GameManager.instance.removeBlocksList.Count - 1].GetComponent<Rigidbody>())
			{
				GameManager.instance.removeBlocksList[GameManager.instance.removeBlocksList.Count - 1].AddComponent<Rigidbody>();
			}
			GameManager.instance.removeBlocksList[GameManager.instance.removeBlocksList.Count - 1].GetComponent<Rigidbody>().isKinematic = true;
			GameManager.instance.canDown = false;
			// Lifts the piece to (0, 15, 0) over 1s. iTween then calls AnimationEnd on this object
			// by name.
			iTween.MoveTo(GameManager.instance.removeBlocksList[GameManager.instance.removeBlocksList.Count - 1], iTween.Hash("time", 1f, "position", new Vector3(0f, 15f, 0f), "oncomplete", "AnimationEnd", "oncompletetarget", gameObject));
		}
	}

	/// <summary>
	/// Returns the lifted piece to the waiting pieces. It resets the piece's num, inserts it at
	/// currentNum in showBlocksList and removes it from removeBlocksList. It then sets isAddButton
	/// to 1 and asks GameManager to set up the current piece again. Drops are allowed again at the
	/// end.
	/// </summary>
	void AnimationEnd()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(3);
		}
		GameManager.instance.isDown = false;
		GameManager.instance.canDown = true;
		GameManager.instance.removeBlocksList[GameManager.instance.removeBlocksList.Count - 1].GetComponent<Blocks>().num = 0;
		GameManager.instance.showBlocksList.Insert(GameManager.instance.currentNum, GameManager.instance.removeBlocksList[GameManager.instance.removeBlocksList.Count - 1]);
		GameManager.instance.removeBlocksList.Remove(GameManager.instance.removeBlocksList[GameManager.instance.removeBlocksList.Count - 1]);
		GameManager.instance.isAddButton = 1;
		GameManager.instance.initCurrentBlock();
	}

	/// <summary>
	/// Opens the options panel over a paused game and hides every other dialog or end panel that
	/// might be showing.
	/// </summary>
	public void Setting()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		ban.SetActive(true);
		option.SetActive(true);
		quit.SetActive(false);
		over.SetActive(false);
		about.SetActive(false);
		m_lvOver.SetActive(false);
		m_lvEff.SetActive(false);
		m_lvStart.SetActive(false);
		fade.gameObject.SetActive(false);
	}

	public void BackMain()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		ban.SetActive(true);
		option.SetActive(false);
		over.SetActive(false);
		fade.gameObject.SetActive(false);
		quit.SetActive(true);
	}

	/// <summary>
	/// Shows the end screen. The dice mode (m_ChoiceType 2) gets the over panel, and level mode
	/// gets the level-over panel with its stars.
	/// </summary>
	public void ShowOver()
	{
		ban.SetActive(true);
		option.SetActive(false);
		m_other.SetActive(false);
		if (GameManager.instance.m_ChoiceType == 2)
		{
			over.SetActive(true);
			m_lvOver.SetActive(false);
			m_lvEff.SetActive(false);
		}
		else
		{
			over.SetActive(false);
			m_lvOver.SetActive(true);
            m_mohu.gameObject.SetActive(false);
            m_lvEff.SetActive(true);
			ShowStar(GameManager.instance.m_starNum);
		}
        
		fade.gameObject.SetActive(true);
		quit.SetActive(false);
	}

	/// <summary>
	/// Star 2 and star 3 animators are switched off first, so that enabling them later in
	/// StartWait1 or StartWait2 starts their animation. A starNum outside 1 to 3 changes nothing.
	/// </summary>
	private void ShowStar(int starNum)
	{
		m_star2.GetComponent<Animator>().enabled = false;
		m_star3.GetComponent<Animator>().enabled = false;
		if (starNum == 1)
		{
			m_star1.gameObject.SetActive(true);
			m_star2.gameObject.SetActive(false);
			m_star3.gameObject.SetActive(false);
		}
		else if (starNum == 2)
		{
			m_star1.gameObject.SetActive(true);
			// With two stars, the second appears after 0.3s.
			Invoke("StartWait1", 0.3f);
			m_star3.gameObject.SetActive(false);
		}
		else if (starNum == 3)
		{
			m_star1.gameObject.SetActive(true);
			Invoke("StartWait1", 0.3f);
			Invoke("StartWait2", 0.6f);

			// Only a three-star finish tries to show an interstitial, 0.9s in, once the third star
			// has appeared.
			Invoke("AdWait", 0.9f);
		}
	}

	void StartWait1()
	{
		m_star2.gameObject.SetActive(true);
		m_star2.GetComponent<Animator>().enabled = true;
	}

	void StartWait2()
	{
		m_star3.gameObject.SetActive(true);
		m_star3.GetComponent<Animator>().enabled = true;
	}

	void AdWait()
	{
		if (GameManager.instance.ad.isInterstitialReady())
		{
			GameManager.instance.ad.showInterstitial();
		}
	}

	/// <summary>
	/// The click sound plays under the old setting, before the toggle. The new state is read from
	/// whether soundOff is visible, not from isSoundOn.
	/// </summary>
	public void SoundCloseOn()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		
		if (!soundOff.gameObject.activeSelf)
		{
			GameManager.instance.isSoundOn = false;
			soundOpen.gameObject.SetActive(false);
			soundOff.gameObject.SetActive(true);
			soundPoint.GetComponent<RectTransform>().localPosition = new Vector3(148f, 52f, 0f);
		}
		else
		{
			GameManager.instance.isSoundOn = true;
			soundOpen.gameObject.SetActive(true);
			soundOff.gameObject.SetActive(false);
			soundPoint.GetComponent<RectTransform>().localPosition = new Vector3(29f, 52f, 0f);
		}
		// Background music is the AudioSource on the main camera. It is started or stopped so that
		// it follows the new setting.
		if (GameManager.instance.isSoundOn)
		{
			Camera.main.GetComponent<AudioSource>().Play();
		}
		else
		{
			Camera.main.GetComponent<AudioSource>().Stop();
		}
	}

	public void About()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		
		fade.gameObject.SetActive(false);
		over.SetActive(false);
		option.SetActive(false);
		about.SetActive(true);
	}

	/// <summary>
	/// Closes whichever overlay is open and decides where the player goes next.
	/// </summary>
	public void CloseBan()
	{
		// The timer goes on only while pieces are left to place. With none left, GameManager.Update
		// would take a running timer for a won level (on the title screen or the level start panel).
		GameManager.instance.startTime = GameManager.instance.showBlocksList.Count > 0;
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		// From the level start panel, the player goes back to the level list, and the start
		// panel's effects are hidden.
		if (m_lvStart.activeSelf)
		{
			ban.SetActive(false);
			m_lvStart.SetActive(false);
			m_GuanQia.SetActive(true);
			m_other.SetActive(false);
			for (int i = 0; i < GameManager.instance.yanHuanList.Count; i++)
			{
				GameManager.instance.yanHuanList[i].SetActive(false);
			}
		}
		// From either end panel, the run is torn down. Every piece is destroyed,
		// GameManager.GameOver runs, and the player lands on the mode picker.
		if (over.activeSelf || m_lvOver.activeSelf)
		{
			ban.SetActive(false);
			option.SetActive(false);
			quit.SetActive(false);
			about.SetActive(false);
			over.SetActive(false);
			m_lvOver.SetActive(false);
			m_lvEff.SetActive(false);
			fade.gameObject.SetActive(false);
			m_choiceModeGo.SetActive(true);
			RefreshModeBtn();
            m_mohu.gameObject.SetActive(true);
            inGame.SetActive(false);
			
			for (int i = 0; i < GameManager.instance.showBlocksList.Count; i++)
			{
				Destroy(GameManager.instance.showBlocksList[i]);
			}
			
			for (int i = 0; i < GameManager.instance.removeBlocksList.Count; i++)
			{
				Destroy(GameManager.instance.removeBlocksList[i]);
			}
			GameManager.instance.GameOver();
		}
		
		ban.SetActive(false);
		option.SetActive(false);
		quit.SetActive(false);
		about.SetActive(false);
		over.SetActive(false);
		fade.gameObject.SetActive(false);
	}

	/// <summary>
	/// Abandons the current run for the mode picker. CloseBan runs first so any open overlay is
	/// gone and the timer state is set before the teardown.
	/// </summary>
	public void QiutGame()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		CloseBan();
		
		m_choiceModeGo.SetActive(true);
		RefreshModeBtn();
		inGame.SetActive(false);
		m_GuanQia.SetActive(false);
		m_other.SetActive(false);
        m_mohu.gameObject.SetActive(true);
		for (int i = 0; i < GameManager.instance.showBlocksList.Count; i++)
		{
			Destroy(GameManager.instance.showBlocksList[i]);
		}
		for (int i = 0; i < GameManager.instance.removeBlocksList.Count; i++)
		{
			Destroy(GameManager.instance.removeBlocksList[i]);
		}
		// Row buttons are only hidden here. The lists themselves keep their entries.
		for (int i = 0; i < showButtonList.Count; i++)
		{
			showButtonList[i].gameObject.SetActive(false);
		}
		GameManager.instance.GameOver();
	}

	/// <summary>
	/// Restarts the dice mode by tearing down the run and starting a new roll.
	/// </summary>
	public void RandomRS()
	{
		QiutGame();
		StartBtnClick();
	}

	/// <summary>
	/// Replays the current level. It follows the same path as NextLv but without advancing
	/// m_currentLvNum or checking the level count.
	/// </summary>
	public void ReStart()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		QiutGame();
		startGame.SetActive(false);
		m_lvOver.SetActive(false);
		
		m_lvEff.SetActive(false);
		xinShouHelp1.SetActive(false);
		xinShouHelp2.SetActive(false);
		xinShouHelp3.SetActive(false);
        m_mohu.gameObject.SetActive(true);
        GameManager.instance.JiexiString(GameManager.instance.m_currentLvNum - 1);
		inGame.SetActive(true);
		m_other.SetActive(false);
		m_choiceModeGo.SetActive(false);
		m_nowlevel.SetActive(true);
		SetLvImgStart(GameManager.instance.m_currentLvNum);
		SetLvImg(GameManager.instance.m_currentLvNum);
		for (int i = 0; i < GameManager.instance.yanHuanList.Count; i++)
		{
			GameManager.instance.yanHuanList[i].SetActive(false);
		}
		ban.SetActive(true);

		int num = m_GuanQia.GetComponent<Level>().GetScoreByLv(GameManager.instance.m_currentLvNum);
		if (num == 0)
		{
			m_startStar1.gameObject.SetActive(false);
			m_startStar2.gameObject.SetActive(false);
			m_startStar3.gameObject.SetActive(false);
		}
		else if (num == 1)
		{
			m_startStar1.gameObject.SetActive(true);
			m_startStar2.gameObject.SetActive(false);
			m_startStar3.gameObject.SetActive(false);
		}
		else if (num == 2)
		{
			m_startStar1.gameObject.SetActive(true);
			m_startStar2.gameObject.SetActive(true);
			m_startStar3.gameObject.SetActive(false);
		}
		else if (num == 3)
		{
			m_startStar1.gameObject.SetActive(true);
			m_startStar2.gameObject.SetActive(true);
			m_startStar3.gameObject.SetActive(true);
		}
		m_lvStart.SetActive(true);
		m_GuanQia.gameObject.SetActive(false);
	}

	/// <summary>
	/// Restart from the options panel picks the path that matches the mode being played.
	/// </summary>
	public void OptionRs()
	{
		if (GameManager.instance.m_ChoiceType == 2)
		{
			RandomRS();
		}
		else
		{
			ReStart();
		}
	}

	public void HelpImage()
	{
		bigHelpImg.gameObject.SetActive(true);
	}

	/// <summary>
	/// Opens the level list for the chosen mode (type 1 to 4) in level-mode play. The four page
	/// groups and mode labels are all hidden first, then only the chosen pair is shown.
	/// </summary>
	public void ChoiceMode(int type)
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}

		m_nowlevel.SetActive(true);
		m_topTime.SetActive(false);
		GameManager.instance.m_ChoiceType = 1;
		m_choiceModeGo.SetActive(false);
		m_GuanQia.SetActive(true);
		m_readyStart.SetActive(true);


		Level tempLevel = m_GuanQia.GetComponent<Level>();
		tempLevel.type1.SetActive(false);
		tempLevel.type2.SetActive(false);
		tempLevel.type3.SetActive(false);
		tempLevel.type4.SetActive(false);
		m_typeEasy.gameObject.SetActive(false);
		m_typeNormal.gameObject.SetActive(false);
		m_typeHard.gameObject.SetActive(false);
		m_typeHell.gameObject.SetActive(false);

		
		// Closes any open analytics level for all four modes before opening the chosen one, so at
		// most one stays open.
		Umeng.GA.FinishLevel("level001");
		Umeng.GA.FinishLevel("level002");
		Umeng.GA.FinishLevel("level003");
		Umeng.GA.FinishLevel("level004");
		
		GameManager.instance.m_levelType = type;
		if (type == 1)
		{
			tempLevel.type1.SetActive(true);
			tempLevel.type1.GetComponent<ScrollPage>().InitPageNum();
			m_typeEasy.gameObject.SetActive(true);
			Umeng.GA.StartLevel("level001");
		}
		else if (type == 2)
		{
			tempLevel.type2.SetActive(true);
			tempLevel.type2.GetComponent<ScrollPage>().InitPageNum();
			m_typeNormal.gameObject.SetActive(true);
			Umeng.GA.StartLevel("level002");
		}
		else if (type == 3)
		{
			tempLevel.type3.SetActive(true);
			tempLevel.type3.GetComponent<ScrollPage>().InitPageNum();
			m_typeHard.gameObject.SetActive(true);
			Umeng.GA.StartLevel("level003");
		}
		else if (type == 4)
		{
			tempLevel.type4.SetActive(true);
			tempLevel.type4.GetComponent<ScrollPage>().InitPageNum();
			m_typeHell.gameObject.SetActive(true);
			Umeng.GA.StartLevel("level004");
		}
		
		tempLevel.SetList();
	}

	/// <summary>
	/// TimeControl(time) must return a string whose first four characters are digits. Characters 0
	/// to 3 go to m_minShi, m_minGe, m_secShi and m_secGe in that order, using the sprites at
	/// offset 40.
	/// </summary>
	private void SetTopTimeImg(float time)
	{
		m_minShi.sprite = numLists[int.Parse(GameManager.instance.TimeControl(time)[0].ToString()) + 40];
		m_minGe.sprite = numLists[int.Parse(GameManager.instance.TimeControl(time)[1].ToString()) + 40];
		m_secShi.sprite = numLists[int.Parse(GameManager.instance.TimeControl(time)[2].ToString()) + 40];
		m_secGe.sprite = numLists[int.Parse(GameManager.instance.TimeControl(time)[3].ToString()) + 40];
	}

	/// <summary>
	/// Makes the piece behind target the current piece. It only runs while nothing is falling and a
	/// drop is allowed.
	/// </summary>
	public void ChouseBlock(Button target)
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(7);
		}
		
		if (!GameManager.instance.isDown && GameManager.instance.canDown)
		{
			if (isHelp2)
			{
				xinShouHelp2.SetActive(false);
			}

			// Swaps buttons. The hidden button of the previous current piece takes target's slot
			// in the row and still points at that previous piece. target becomes the hidden last
			// entry of removeButtonList.
			Button save = removeButtonList[removeButtonList.Count - 1];
			removeButtonList.Remove(save);
			removeButtonList.Add(target);
			int index = 0;
			for (int i = 0; i < showButtonList.Count; i++)
			{
				if (target == showButtonList[i])
				{
					index = i;
				}
			}
			showButtonList.Remove(target);
			showButtonList.Insert(index, save);
			showButtonList[index].gameObject.SetActive(true);
			target.gameObject.SetActive(false);
			
			// isAddButton 3 marks this as a switch, as opposed to the 1 set by AnimationEnd.
			// initCurrentBlock and InitTopList then rebuild the game's view of the current piece.
			GameManager.instance.isAddButton = 3;
			GameManager.instance.currentBlock = target.GetComponent<BlockButton>().tagetGO;
			GameManager.instance.initCurrentBlock();
			GameManager.instance.InitTopList();
		}
	}

	/// <summary>
	/// Starts the dice mode. It marks m_ChoiceType 2 and shows the best time, or a dash sprite in
	/// each of the four time digits when no "time" key has been saved. ShaiziOver runs after 3s.
	/// </summary>
	public void StartBtnClick()
	{
		if (GameManager.instance.isSoundOn)
		{
			GameManager.instance.PlayShortSound(1);
		}
		GameManager.instance.m_ChoiceType = 2;
		startGame.SetActive(false);
		m_choiceModeGo.SetActive(false);
		m_readyStart.SetActive(false);
        m_mohu.gameObject.SetActive(false);
        GameManager.instance.ShaiZiShow();
		m_shaizi.SetActive(true);
		xinShouHelp1.SetActive(false);
		xinShouHelp2.SetActive(false);
		xinShouHelp3.SetActive(false);

		m_nowlevel.SetActive(false);
		m_topTime.SetActive(true);

		if (!PlayerPrefs.HasKey("time"))
		{
			m_secGe.sprite = m_gang;
			m_secShi.sprite = m_gang;
			m_minGe.sprite = m_gang;
			m_minShi.sprite = m_gang;
		}
		else
		{
			SetTopTimeImg(PlayerPrefs.GetFloat("time"));
		}
		
		Invoke("ShaiziOver", 3f);
	}

	/// <summary>
	/// Ends the dice display and enters play. It hides the dice and cubes, clears any wrong-move
	/// state left on the left button's Animator, and calls GameStart.
	/// </summary>
	void ShaiziOver()
	{
		m_shaiziOver1.gameObject.SetActive(false);
		m_shaiziOver2.gameObject.SetActive(false);
		foreach (GameObject go in m_cubeList)
		{
			go.SetActive(false);
		}
		m_shaizi.SetActive(false);
		inGame.SetActive(true);
		m_other.SetActive(true);
		m_nowlevel.SetActive(false);
		if (wrongText.gameObject.activeSelf)
		{
			wrongText.gameObject.SetActive(false);
			GameManager.instance.uiManager.m_leftBtn.GetComponent<Animator>().SetBool("isWrong", false);
		}
		GameManager.instance.GameStart();
		if (PlayerPrefs.HasKey("firstTime"))
		{
			
		}
	}
}
