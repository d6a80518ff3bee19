/*
 * Runs one round of a block-dropping puzzle in a Unity scene. Awake merges the shipped level
 * progress strings into PlayerPrefs and sets up ads, and Start loads the level prefabs from
 * Resources. GameStart chooses which prefabs of allBlocksList are left out, either from the dice
 * rolls of ShaiZiShow or from the level text parsed by JiexiString; ShowBlocksList instantiates
 * the rest, and initCurrentBlock picks the current piece, which Update turns and CloneBlock
 * previews as a falling copy until BlockDown drops it. Update also drives the on-screen timer and,
 * once no pieces are left and nothing is being touched, schedules unlock notices and the result
 * screen, with stars or a best time. GameOver clears the round so another can start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Umeng;

/// <summary>
/// Scene controller whose round state sits in public fields that other scripts reach through the
/// static instance; it edits the UIManager button lists (showButtonList, removeButtonList)
/// directly, so the order of those lists is shared with that class.
/// </summary>
public class GameManager : MonoBehaviour
{
		/// <summary>
		/// Update treats a win as possible only while this is true; BlockDown clears it and
		/// GameOver sets it back.
		/// </summary>
		[HideInInspector]
		public bool canDown = true;
		[HideInInspector]
		public bool canClone = true;
		[HideInInspector]
		public string
				collisionName = string.Empty;
		/// <summary>
		/// Set in Awake, before any Start runs, so other components can use it from their own Start
		/// onward.
		/// </summary>
		public static GameManager instance;

		/// <summary>
		/// While true, Update turns currentBlock a little each frame; after three frames it clears
		/// this flag itself.
		/// </summary>
		[HideInInspector]
		public bool m_RotateControl = true;
		[HideInInspector]
		public bool
				isSoundOn = true;
		public GameObject UIManager;
		public GameObject blockMu;
		public GameObject parentObj;
		public GameObject soundObj;
		public ParticleSystem effectObj;
		public GameObject yanHuaEff;
		public GameObject yanHuaEffParent;

		public GameObject[] blockwhiteBlack;
		public GameObject[] blockOther;
		public List<GameObject>
				clickObjects;
		public List<GameObject>
				allBlocksList;
		public List<GameObject>
				yanHuanList;
		public AudioClip[] AllAudioClips;

		/// <summary>
		/// These lists are filled in Start from the Resources folders "lv" and "lv1" to "lv4"; an
		/// asset there that is not a GameObject is added as null.
		/// </summary>
		[HideInInspector]
		public List<GameObject>
				m_AllLvList;
		[HideInInspector]
		public List<GameObject>
				m_lvList1;
		[HideInInspector]
		public List<GameObject>
				m_lvList2;
		[HideInInspector]
		public List<GameObject>
				m_lvList3;
		[HideInInspector]
		public List<GameObject>
				m_lvList4;
	    
		/// <summary>
		/// Progress strings shipped with the game, merged into PlayerPrefs under "lvInfo1" to
		/// "lvInfo4" by SetLvInfo.
		/// </summary>
		public TextAsset m_LvInfo1;
		public TextAsset m_LvInfo2;
		public TextAsset m_LvInfo3;
		public TextAsset m_LvInfo4;
		/// <summary>
		/// Level definitions read by JiexiString, one asset per m_levelType value from 1 to 4.
		/// </summary>
		public TextAsset m_LvText1;
		public TextAsset m_LvText2;
		public TextAsset m_LvText3;
		public TextAsset m_LvText4;

		/// <summary>
		/// Inactive copies of this round's pieces; the win check in Update needs it to be empty.
		/// </summary>
		[HideInInspector]
		public List<GameObject>
				showBlocksList;
		[HideInInspector]
		public List<GameObject>
				buttonBlockList;
		/// <summary>
		/// Destroyed and cleared by GameOver along with showBlocksList.
		/// </summary>
		[HideInInspector]
		public List<GameObject>
				removeBlocksList;

		[HideInInspector]
		public int
				triggerNum;
		/// <summary>
		/// When neither this nor topTouched is set, Update hides the wrong-move text and resets the
		/// left button's isWrong animation flag every frame.
		/// </summary>
		[HideInInspector]
		public bool
				isTouched;
		[HideInInspector]
		public bool
				topTouched;
		[HideInInspector]
		public GameObject
				currentBlock;
		/// <summary>
		/// Index into showBlocksList and into uiManager.showButtonList; initCurrentBlock pulls it
		/// back by one when it equals the list count.
		/// </summary>
		[HideInInspector]
		public int currentNum;
		[HideInInspector]
		public bool dragUp = false; //是否移动到上方区域
		[HideInInspector]
		public GameObject nextBlock;
		[HideInInspector]
		public GameObject previousBlock;
		/// <summary>
		/// Degrees added to currentBlock's world rotation on each frame while it turns, on the X, Y
		/// and Z axes in turn.
		/// </summary>
		[HideInInspector]
		public float jiaoduX;
		[HideInInspector]
		public float jiaoduY;
		[HideInInspector]
		public float jiaoduZ;

		[HideInInspector]
		public bool m_AllRotate = false;
		/// <summary>
		/// Set by BlockDown and by the win branch of Update; GameStart clears it.
		/// </summary>
		[HideInInspector]
		public bool isDown = false;

		/// <summary>
		/// The landing preview made by CloneBlock; FixedUpdate keeps pushing it down, and BlockDown
		/// destroys it.
		/// </summary>
		[HideInInspector]
		public GameObject cloneBlock;

		/// <summary>
		/// Result of the first die, from 1 to 6; GameStart in dice mode passes it as the lower
		/// index to leave out.
		/// </summary>
		[HideInInspector]
		public int
				randomNum;
		/// <summary>
		/// Result of the second die, 7 or 8; being above randomNum, it is removed first in
		/// ShowBlocksList.
		/// </summary>
		[HideInInspector]
		public int
				randomNum2;

		/// <summary>
		/// Chooses how initCurrentBlock picks the piece and edits the button lists: 0, 1 and 2 take
		/// showBlocksList[currentNum], and 4 takes the first button's target.
		/// </summary>
		[HideInInspector]
		public int
				isAddButton = 0;
		/// <summary>
		/// Runs the timer in Update and gates the win check; the win branch clears it so the result
		/// is scheduled only once.
		/// </summary>
		[HideInInspector]
		public bool startTime = false;

		/// <summary>
		/// 1 takes the pieces from the parsed level text, 2 takes them from the dice.
		/// </summary>
		[HideInInspector]
		public int
				m_ChoiceType;

		[HideInInspector]
		public GameObject
				m_DownGo;

		[HideInInspector]
		public int m_starNum = 0;

		[HideInInspector]
		public bool
				m_pengzhuang = false;

		/// <summary>
		/// Seconds since the timer started, summed from Time.deltaTime; stars and best time are
		/// worked out from it.
		/// </summary>
		private float time = 0;
		/// <summary>
		/// Counts frames of turning; every third frame ends the turn.
		/// </summary>
		private int num = 0;
		private string m_lvString;
		/// <summary>
		/// Compared with m_levelType in Update and ShowJiesuo to decide which unlock notice belongs
		/// to the level just won.
		/// </summary>
		[HideInInspector]
		public int
				m_currentLvNum;

		[HideInInspector]
		public UIManager
				uiManager;
		/// <summary>
		/// Set when initCurrentBlock puts a button back hidden; the next call then only shows that
		/// button again instead of taking another from removeButtonList.
		/// </summary>
		private bool noBlock = false;
		/// <summary>
		/// Previous results of the two dice, 0 before the first roll.
		/// </summary>
		private int preNum = 0;
		private int preNum2 = 0;

		/// <summary>
		/// First field of the level entry: its elements 0 and 1 are the indices left out in level
		/// mode.
		/// </summary>
		private string[] m_currentArrOut;
		/// <summary>
		/// Second field of the level entry: further indices of allBlocksList that ShowBlocksList
		/// leaves out in level mode.
		/// </summary>
		[HideInInspector]
		public string[]
				m_currentArrDown;

		/// <summary>
		/// Level set from 1 to 4; it picks the text asset in JiexiString and the unlock key in
		/// Update.
		/// </summary>
		[HideInInspector]
		public int
				m_levelType;

		/// <summary>
		/// Index of the next firework for CreateEff; both result screens reset it to 0 before
		/// scheduling.
		/// </summary>
		private  int m_count = 0;
		/// <summary>
		/// Copies of the merged progress strings, read from PlayerPrefs in Awake after SetLvInfo
		/// has run.
		/// </summary>
		[HideInInspector]
		public string
				info1;
		[HideInInspector]
		public string
				info2;
		[HideInInspector]
		public string
				info3;
		[HideInInspector]
		public string
				info4;
		[HideInInspector]
		public admob.Admob
				ad; 
		/// <summary>
		/// Third field of the level entry, stored as text.
		/// </summary>
		[HideInInspector]
		public string m_showAd = string.Empty;
		public string henfuStr = string.Empty;
		public string chayeStr = string.Empty;

		void Awake ()
		{
				// Both the singleton and the progress merge come before the reads that follow, so
				// info1 to info4 already hold the merged strings.
				instance = this;
				ad = admob.Admob.Instance ();
				uiManager = UIManager.GetComponent<UIManager> ();
				SetLvInfo ("lvInfo1", m_LvInfo1.text);
				SetLvInfo ("lvInfo2", m_LvInfo2.text);
				SetLvInfo ("lvInfo3", m_LvInfo3.text);
				SetLvInfo ("lvInfo4", m_LvInfo4.text);

				info1 = PlayerPrefs.GetString ("lvInfo1");
				info2 = PlayerPrefs.GetString ("lvInfo2");
				info3 = PlayerPrefs.GetString ("lvInfo3");
				info4 = PlayerPrefs.GetString ("lvInfo4");
				ad.initAdmob (henfuStr, chayeStr);
		}

		/// <summary>
		/// 获取本地存储 关卡进度值
		/// </summary>
		/// <param name="name">key值.</param>
		/// <param name="m_LvInfo">M lv info.</param>
		void SetLvInfo (string name, string m_LvInfo)
		{
			// On first run the shipped string is stored as it is.
			if (!PlayerPrefs.HasKey (name)) {
				PlayerPrefs.SetString (name, m_LvInfo);
			} else {

					string tempStr = PlayerPrefs.GetString (name);
					string[] tempSavedList = tempStr.Split ('/');
					string[] tempShippedList = m_LvInfo.Split ('/');

					// A saved string only grows: saved "a/b" with shipped "x/y/z" becomes "a/b/z",
					// while a saved string with as many entries or more is left unchanged.
					if (tempSavedList.Length < tempShippedList.Length) {
							// Every saved entry stays as it is; the shipped entries beyond them are
							// appended, each after a '/'.
							for (int i = tempSavedList.Length; i < tempShippedList.Length; i++) {
									tempStr = tempStr + "/" + tempShippedList [i];
							}
							PlayerPrefs.SetString (name, tempStr);
					}
			}
		}

		void Start ()
		{

				// Each folder is loaded in full and appended, so calling Start again would add
				// duplicates.
				Object[] tempObj1 = Resources.LoadAll ("lv1");
				for (int i = 0; i < tempObj1.Length; i++) {
						m_lvList1.Add (tempObj1 [i] as GameObject);
				}
				Object[] tempObj2 = Resources.LoadAll ("lv2");
				for (int i = 0; i < tempObj2.Length; i++) {
						m_lvList2.Add (tempObj2 [i] as GameObject);
				}

				Object[] tempObj3 = Resources.LoadAll ("lv3");
				for (int i = 0; i < tempObj3.Length; i++) {
						m_lvList3.Add (tempObj3 [i] as GameObject);
				}
				Object[] tempObj4 = Resources.LoadAll ("lv4");
				for (int i = 0; i < tempObj4.Length; i++) {
						m_lvList4.Add (tempObj4 [i] as GameObject);
				}
				Object[] tempAll = Resources.LoadAll ("lv");
				for (int i = 0; i < tempAll.Length; i++) {
						m_AllLvList.Add (tempAll [i] as GameObject);
				}
				// Shows a smart-size banner at the top centre once the prefabs are loaded, and
				// starts analytics with logging turned off.
				admob.Admob.Instance ().showBannerRelative (admob.AdSize.SmartBanner, admob.AdPosition.TOP_CENTER, 0);	
				Analytics.StartWithAppKeyAndChannelId ("YOUR_UMENG_APP_KEY", "App Store");  
				Analytics.SetLogEnabled (false);


		}


		/// <summary>
		/// Entries in the level text are separated by ';', each entry is a key and fields split by
		/// ':', the fields are split by ',', and the first two fields are lists split by '.'. For
		/// example the entry "k:3.5,2.4,x" gives m_currentArrOut {"3","5"}, m_currentArrDown
		/// {"2","4"} and m_showAd "x". Index i selects the entry, and an m_levelType outside 1 to 4
		/// keeps the text read last time.
		/// </summary>
		public void JiexiString (int i)
		{
				if (m_levelType == 1) {
						m_lvString = m_LvText1.text;
				} else if (m_levelType == 2) {
						m_lvString = m_LvText2.text;
				} else if (m_levelType == 3) {
						m_lvString = m_LvText3.text;
				} else if (m_levelType == 4) {
						m_lvString = m_LvText4.text;
				}
				string[] tempLevelList = m_lvString.Split (';');
				string[] tempLevelInfo = tempLevelList [i].Split (':');
				string[] tempFieldList = tempLevelInfo [1].Split (',');
				m_currentArrOut = tempFieldList [0].Split ('.');
				m_currentArrDown = tempFieldList [1].Split ('.');
				m_showAd = tempFieldList [2];
		}

		/// <summary>
		/// Called once for each scheduled Invoke, so each call lights the next firework in
		/// yanHuanList.
		/// </summary>
		void CreateEff ()
		{
				if (isSoundOn) {
						PlayShortSound (6);
				}
				yanHuanList [m_count].SetActive (true);
				m_count++;
		}

		void RemoveEff ()
		{
				for (int i = 0; i < yanHuanList.Count; i++) {
						yanHuanList [i].SetActive (false);
				}
		}

		/// <summary>
		/// Rolls two dice and hands both results to the UI; GameStart later uses them in dice mode.
		/// </summary>
		public void ShaiZiShow ()
		{
				//返回骰子数范围

				int min = 1;
				int max = 7;
				// Random.Range with int bounds leaves out the maximum, so this gives 1 to 6 and
				// the next roll gives 7 or 8.
				randomNum = Random.Range (min, max);
	       
				int min2 = 7;
				int max2 = 9;
				randomNum2 = Random.Range (min2, max2);
	       
				// preNum and preNum2 hold the previous roll, 0 before the first, so the first roll
				// is not adjusted.
				// Avoid repeating the previous roll. A repeated 6 becomes 5, and any other repeat
				// goes up by one (for example 3 becomes 4), so the result stays within 1..6.
				if (preNum == 6 && randomNum == preNum) {
						randomNum = 5;     
        
				} else if (preNum != 6 && preNum != 0 && randomNum == preNum) {
						randomNum++;
				}
       
				// The second die has only two faces, so a repeat is turned into the other face: 7
				// becomes 8 and 8 becomes 7.
				if (preNum2 == randomNum2 && randomNum2 == 7) {
						randomNum2 = 8;
				} else if (preNum2 == randomNum2 && randomNum2 == 8) {
						randomNum2 = 7;
				}
				preNum = randomNum;
				preNum2 = randomNum2;
        
				uiManager.ShowCubeList (randomNum2, randomNum);
				Invoke ("ShowSezi1", 0.79f);
				Invoke ("ShowSezi2", 0.7f);
		}

		/// <summary>
		/// Dice mode starts the timer at once; level mode waits 2.2 s, and both pass the higher
		/// index first as i.
		/// </summary>
		public void GameStart ()
		{	
				isDown = false;
				if (m_ChoiceType == 2) {
						startTime = true; 
						ShowBlocksList (randomNum2, randomNum);
						uiManager.InitBlockButtonList (randomNum2, randomNum);
		
				} else if (m_ChoiceType == 1) {
						Invoke ("WaitStartTime", 2.2f); 
						// Element 1 of the parsed field is passed as i and element 0 as j.
						ShowBlocksList (int.Parse (m_currentArrOut [1]), int.Parse (m_currentArrOut [0]));
						uiManager.InitBlockButtonList (int.Parse (m_currentArrOut [1]), int.Parse (m_currentArrOut [0]));
				}
              
		}
    
		void WaitStartTime ()
		{
				startTime = true;
            
		}

		void ShowSezi1 ()
		{
		}

		void ShowSezi2 ()
		{
		}

		void HelpUI ()
		{
		}


		/// <summary>
		/// Per-frame work: timer digits, clearing the wrong-move hint, the win check, and turning
		/// the current piece.
		/// </summary>
		void Update ()
		{
				if (startTime) {
						time += Time.deltaTime;
						float temp = Mathf.Floor (time);
						// TimeControl gives four digit characters, and each one picks a sprite
						// from numLists 0 to 9; for example 75 s gives "0115".
						uiManager.minOne.sprite = uiManager.numLists [int.Parse (TimeControl (temp) [0].ToString ())];
						uiManager.minTwo.sprite = uiManager.numLists [int.Parse (TimeControl (temp) [1].ToString ())];
						uiManager.secOne.sprite = uiManager.numLists [int.Parse (TimeControl (temp) [2].ToString ())];
						uiManager.secTwo.sprite = uiManager.numLists [int.Parse (TimeControl (temp) [3].ToString ())];
				}
		if (!instance.isTouched && !instance.topTouched) {
						instance.uiManager.wrongText.gameObject.SetActive (false);
						instance.uiManager.m_leftBtn.GetComponent<Animator> ().SetBool ("isWrong", false);
				}

				// A win needs all of these: nothing touched, canDown still true, no pieces left in
				// showBlocksList, the timer running, and none of the dice, level or mode panels
				// open.
				if (!topTouched && !isTouched && canDown && showBlocksList.Count == 0 && startTime && !uiManager.m_shaizi.activeSelf && !uiManager.m_GuanQia.activeSelf && !uiManager.m_choiceModeGo.activeSelf) {

						startTime = false;
						isDown = true;
						if (isSoundOn) {
								Invoke ("WaitShowSound", 0.5f);
						}
						uiManager.m_youWin.SetActive (true);
						// Each unlock notice is scheduled only the first time its key is missing
						// from PlayerPrefs; the key is set to 1 here and ShowJiesuo sets it to 0
						// once shown.
						if (instance.m_levelType == 3 && instance.m_currentLvNum == 1) {
								if (!PlayerPrefs.HasKey ("isShowLock4")) {
                        
										PlayerPrefs.SetInt ("isShowLock4", 1);
										Invoke ("ShowJiesuo", 2f);
								}
						}
						if (instance.m_currentLvNum == 3) {
								if (instance.m_levelType == 1) {
										if (!PlayerPrefs.HasKey ("isShowLock1")) {
                        
												PlayerPrefs.SetInt ("isShowLock1", 1);
												Invoke ("ShowJiesuo", 2f);
										}
								} else if (instance.m_levelType == 2) {
										if (!PlayerPrefs.HasKey ("isShowLock2")) {
                        
												PlayerPrefs.SetInt ("isShowLock2", 1);
												Invoke ("ShowJiesuo", 2f);
										}
								} else if (instance.m_levelType == 3) {
										if (!PlayerPrefs.HasKey ("isShowLock3")) {
                        
												PlayerPrefs.SetInt ("isShowLock3", 1);
												Invoke ("ShowJiesuo", 2f);
										}
								}
						}
						// A key still at 1 means a notice is pending, so the result waits 2 + 2.5
						// s to let the notice's 2.5 s display finish first.
						if (m_ChoiceType == 2) {
								if (PlayerPrefs.GetInt ("isShowLock1") == 1 || PlayerPrefs.GetInt ("isShowLock2") == 1 || PlayerPrefs.GetInt ("isShowLock3") == 1 || PlayerPrefs.GetInt ("isShowLock4") == 1) {
										Invoke ("ShowOver", 2f + 2.5f);
								} else {
										Invoke ("ShowOver", 2);
								}
						} else if (m_ChoiceType == 1) {
								if (PlayerPrefs.GetInt ("isShowLock1") == 1 || PlayerPrefs.GetInt ("isShowLock2") == 1 || PlayerPrefs.GetInt ("isShowLock3") == 1 || PlayerPrefs.GetInt ("isShowLock4") == 1) {
										Invoke ("ShowLvOver", 2f + 2.5f);
								} else {
										Invoke ("ShowLvOver", 2);
								}
						}  
				}
				// Turns the piece in world space and, on every third frame, plays a sound, stops
				// turning and rebuilds the preview at the new angle.
				if (currentBlock && m_RotateControl && !m_AllRotate) {         
						currentBlock.transform.Rotate (new Vector3 (jiaoduX, jiaoduY, jiaoduZ), Space.World);
						num++;
						if (num % 3 == 0) {
								if (isSoundOn) {
										PlayShortSound (5);
								}
								num = 0;
								m_RotateControl = false;
								CloneBlock ();
						}
				}

		}

		void WaitShowSound ()
		{
				PlayShortSound (2);
		}

		/// <summary>
		/// Shows the notice for the level just won and clears its key to 0, so the waits in Update
		/// no longer count it.
		/// </summary>
		void ShowJiesuo ()
		{
				if (instance.m_levelType == 3 && instance.m_currentLvNum == 1) {
                
						PlayerPrefs.SetInt ("isShowLock4", 0);
						uiManager.m_tishi4.SetActive (true); 
				}
				if (instance.m_currentLvNum == 3) {
						if (instance.m_levelType == 1) {
                
								PlayerPrefs.SetInt ("isShowLock1", 0);
								uiManager.m_tishi1.SetActive (true); 
						} else if (instance.m_levelType == 2) {
                
								PlayerPrefs.SetInt ("isShowLock2", 0);
								uiManager.m_tishi2.SetActive (true); 
						} else if (instance.m_levelType == 3) {
							 
								PlayerPrefs.SetInt ("isShowLock3", 0);
								uiManager.m_tishi3.SetActive (true); 
						} 
				}
				Invoke ("ShowJiesuoOver", 2.5f);
		}

		void ShowJiesuoOver ()
		{
				uiManager.m_tishi1.SetActive (false);
				uiManager.m_tishi2.SetActive (false);
				uiManager.m_tishi3.SetActive (false);
				uiManager.m_tishi4.SetActive (false);  
				uiManager.m_tishi3.SetActive (false);
		}

		/// <summary>
		/// Pushes the preview downward along its own Y axis on each physics step; with X, Z and
		/// rotation frozen it can only fall straight down.
		/// </summary>
		void FixedUpdate ()
		{			
				if (cloneBlock && cloneBlock.GetComponent<Rigidbody> ()) {
						cloneBlock.GetComponent<Rigidbody> ().AddRelativeForce (new Vector3 (0, -300, 0));
				}
		}

		/// <summary>
		/// Turns seconds into MMSS text, each part padded to two digits: 75 gives "01" and "15", so
		/// "0115". The result is four characters only below 6000 s, and callers index characters 0
		/// to 3.
		/// </summary>
		public string TimeControl (float temp)
		{
				if (temp == 0) {
						return "0000";
				}
				string min = string.Empty;
				string sec = string.Empty;
				float minute = Mathf.Floor (temp / 60);
				min = minute.ToString ();
				if (Mathf.Floor (temp / 60) < 10) {
						min = "0" + min;
				}
				sec = (temp % 60).ToString ();
				if ((temp % 60) < 10) {
						sec = "0" + sec;
				}

				string stringNum = min + sec; 
				return stringNum;
		}

		/// <summary>
		/// Switches the BoxCollider on the piece's root and on its direct children only; the root
		/// must have a BoxCollider.
		/// </summary>
		public void ControlTrigger (bool isopen)
		{
				if (!currentBlock) {
						return;
				}
				currentBlock.GetComponent<BoxCollider> ().enabled = isopen;
				foreach (Transform item in currentBlock.transform) {
						if (item.GetComponent<BoxCollider> ()) {
								item.GetComponent<BoxCollider> ().enabled = isopen;
						}
				}
		}

		/// <summary>
		/// The landing preview: a copy of the current piece, with its colliders on, dropped the way
		/// BlockDown drops the real piece. An earlier copy is destroyed first.
		/// </summary>
		public void CloneBlock ()
		{
				if (!currentBlock) {
						return;
				}
				if (cloneBlock) {
						Destroy (cloneBlock);
				}
				// The copy takes the colliders' state, so they are on while it is made, then as they
				// were on the current piece.
				bool collidersOn = currentBlock.GetComponent<BoxCollider> ().enabled;
				ControlTrigger (true);
				cloneBlock = Instantiate (currentBlock);
				ControlTrigger (collidersOn);
				if (!cloneBlock.GetComponent<Rigidbody> ()) {
						cloneBlock.AddComponent<Rigidbody> ();
				}
				cloneBlock.GetComponent<Rigidbody> ().isKinematic = false;
				cloneBlock.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		}

		/// <summary>
		/// Copies allBlocksList, leaves out indices i and j (and in level mode those in
		/// m_currentArrDown), then instantiates the rest as inactive children of parentObj.
		/// RemoveAt shifts later items, so indices have to be removed from highest to lowest: i
		/// must be above j, and m_currentArrDown must be in descending order, with i and j each
		/// removed once the listed indices reach below them. For example i = 8, j = 3 with the list
		/// {10, 5, 1} removes 10, 8, 5, 3, 1. A listed index equal to i or j fits no branch and is
		/// skipped.
		/// </summary>
		private void ShowBlocksList (int i, int j)
		{
				List<GameObject> tempObjs = new List<GameObject> ();
				foreach (GameObject go in allBlocksList) {
						tempObjs.Add (go);
				}
				//删除指定物体
				bool haveI = false;
				bool haveJ = false;
				if (m_ChoiceType == 1) {
						for (int k = 0; k < m_currentArrDown.Length; k++) {
								if (int.Parse (m_currentArrDown [k]) > i) {
										tempObjs.RemoveAt (int.Parse (m_currentArrDown [k]));
								} else if (int.Parse (m_currentArrDown [k]) < i && int.Parse (m_currentArrDown [k]) > j) {
										if (!haveI) {
												haveI = true;
												tempObjs.RemoveAt (i);
										}
										tempObjs.RemoveAt (int.Parse (m_currentArrDown [k]));
								} else if (int.Parse (m_currentArrDown [k]) < j) {
										if (!haveI) {
												haveI = true;
												tempObjs.RemoveAt (i);
										}
										if (!haveJ) {
												haveJ = true;
												tempObjs.RemoveAt (j);
										}
										tempObjs.RemoveAt (int.Parse (m_currentArrDown [k]));
								}
						}
						// i and j are removed even when no listed index was below them.
						if (!haveI) {
								haveI = true;
								tempObjs.RemoveAt (i);
						}
						if (!haveJ) {
								haveJ = true;
								tempObjs.RemoveAt (j);
						}
				} else {
						tempObjs.RemoveAt (i);
						tempObjs.RemoveAt (j);
				}
		
				// Copies start hidden with zero local rotation; InitTopList decides which of them
				// are shown.
				for (int k = 0; k < tempObjs.Count; k++) {
		
						GameObject tempObj1 = Instantiate (tempObjs [k]);
						tempObj1.transform.parent = parentObj.transform; 
						tempObj1.SetActive (false);
						tempObj1.transform.localEulerAngles = Vector3.zero;	   

            
						showBlocksList.Add (tempObj1);
            
				}
       
            
				parentObj.transform.localEulerAngles = Vector3.zero;
				initCurrentBlock ();
				InitTopList ();  

		}

		/// <summary>
		/// Builds half-scale display copies with their Blocks script turned off, placed in a row
		/// along x at 2-unit steps (k = 3 sits at x = 6).
		/// </summary>
		private void ShowButtonBlock (int i, int j)
		{
        
				List<GameObject> tempObjs = new List<GameObject> ();
				foreach (GameObject go in allBlocksList) {
						tempObjs.Add (go);
				}
				//删除指定物体
				tempObjs.RemoveAt (i);
				tempObjs.RemoveAt (j);
        
				for (int k = 0; k < tempObjs.Count; k++) {
						GameObject tempObj1 = Instantiate (tempObjs [k]);
						tempObj1.GetComponent<Blocks> ().enabled = false;
						tempObj1.transform.Rotate (Vector3.zero, Space.World);
						parentObj.transform.Rotate (Vector3.zero, Space.World);
						tempObj1.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
						tempObj1.transform.position = new Vector3 (k * 2, 2, -8);
						tempObj1.SetActive (true);
						buttonBlockList.Add (tempObj1);
				}
		}

		/// <summary>
		/// Drops the real piece: it becomes a dynamic body that can fall only along Y, its
		/// colliders are turned on, and canDown stays false until GameOver.
		/// </summary>
		public void BlockDown ()
		{
				if (cloneBlock) {
						Destroy (cloneBlock);        
				}
				if (!currentBlock) {
						return;
				}
				if (!currentBlock.GetComponent<Rigidbody> ()) {
						currentBlock.AddComponent<Rigidbody> ();
				}
				currentBlock.GetComponent<Rigidbody> ().WakeUp (); 
				currentBlock.GetComponent<Rigidbody> ().isKinematic = false;
				currentBlock.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
				ControlTrigger (true);
				canDown = false;
				isDown = true;
		}



		/// <summary>
		/// Picks the piece to play, hangs it at (0, 15, 0) at twice its scale without a Rigidbody,
		/// and keeps the button lists in step with it. It ends by hiding the piece's colliders and
		/// rebuilding the preview.
		/// </summary>
		public void initCurrentBlock ()
		{
				// With no pieces left after a hidden button was put back, the button at currentNum
				// is moved out of the shown list.
				if (showBlocksList.Count == 0 && noBlock) {
						uiManager.removeButtonList.Add (uiManager.showButtonList [currentNum]);
						uiManager.showButtonList [currentNum].gameObject.SetActive (false);
						uiManager.showButtonList.Remove (uiManager.showButtonList [currentNum]);
				}

				if (showBlocksList.Count > 0 && currentNum <= showBlocksList.Count) {
						if (currentNum == showBlocksList.Count) {
								currentNum--;
						}
						if (isAddButton == 1 || isAddButton == 2 || isAddButton == 0) {
								currentBlock = showBlocksList [currentNum];
						} 

						if (isAddButton == 4) {
								currentBlock = uiManager.showButtonList [0].GetComponent<BlockButton> ().tagetGO;
						}
						currentBlock.SetActive (true);
						if (currentBlock.GetComponent<Rigidbody> ()) {
								Destroy (currentBlock.GetComponent<Rigidbody> ());        
						}

						currentBlock.transform.position = new Vector3 (0, 15, 0);
						currentBlock.transform.localScale = new Vector3 (2f, 2f, 2f);
						// Mode 4 moves the chosen piece's button from the shown list to the
						// removed list and hides it.
						if (isAddButton == 4 && uiManager.showButtonList.Count > 0) {
								uiManager.removeButtonList.Add (uiManager.showButtonList [currentNum]);
								uiManager.showButtonList [currentNum].gameObject.SetActive (false);
								uiManager.showButtonList.Remove (uiManager.showButtonList [currentNum]);
						} else if (isAddButton == 1 && uiManager.showButtonList.Count >= 0) {
								// Mode 1 with no shown buttons takes back the last removed one; it
								// is shown only when exactly two pieces remain, otherwise it goes
								// back hidden and noBlock makes the next call reveal it.
								if (uiManager.showButtonList.Count == 0) {
										if (showBlocksList.Count == 2) {
												uiManager.showButtonList.Insert (0, uiManager.removeButtonList [uiManager.removeButtonList.Count - 1]);
												uiManager.showButtonList [0].gameObject.SetActive (true);
												uiManager.removeButtonList.Remove (uiManager.removeButtonList [uiManager.removeButtonList.Count - 1]);
										} else {
												noBlock = true;
												uiManager.showButtonList.Insert (0, uiManager.removeButtonList [uiManager.removeButtonList.Count - 1]);
												uiManager.showButtonList [0].gameObject.SetActive (false);
												uiManager.removeButtonList.Remove (uiManager.removeButtonList [uiManager.removeButtonList.Count - 1]);
										}

								} else {
										if (noBlock) {
												noBlock = false;
												uiManager.showButtonList [0].gameObject.SetActive (true);

										} else {
												uiManager.showButtonList.Insert (0, uiManager.removeButtonList [uiManager.removeButtonList.Count - 1]);
												uiManager.showButtonList [0].gameObject.SetActive (true);
												uiManager.removeButtonList.Remove (uiManager.removeButtonList [uiManager.removeButtonList.Count - 1]);
										}
								}

						} else if (isAddButton == 2 && uiManager.showButtonList.Count > 0) {
								uiManager.showButtonList.Insert (0, uiManager.removeButtonList [uiManager.removeButtonList.Count - 1]);
								uiManager.showButtonList [0].gameObject.SetActive (true);
								uiManager.removeButtonList.Remove (uiManager.removeButtonList [uiManager.removeButtonList.Count - 1]);

								// m keeps the last matching index, or 0 when none matches; Add
								// followed by Remove of the first occurrence moves that button to
								// the end.
								int m = 0;
								for (int i = 0; i < uiManager.removeButtonList.Count; i++) {
										if (currentBlock == uiManager.removeButtonList [i].GetComponent<BlockButton> ().tagetGO) {
												m = i;
										}
								}
								uiManager.removeButtonList.Add (uiManager.removeButtonList [m]);
								uiManager.removeButtonList.Remove (uiManager.removeButtonList [m]);
						}
						uiManager.ButtonListPos ();
						ControlTrigger (false);
						CloneBlock ();
				}
		}

		/// <summary>
		/// Hides every copy except the previous, current and next pieces.
		/// </summary>
		public void InitTopList ()
		{
				if (showBlocksList.Count > 0 && currentNum < showBlocksList.Count) {
						foreach (GameObject go in showBlocksList) {
								go.SetActive (false);
				
								if (previousBlock != null && go == previousBlock) {
										go.SetActive (true);
								}
								if (nextBlock != null && go == nextBlock) {
										go.SetActive (true);
								}
								if (currentBlock != null && go == currentBlock) {
										go.SetActive (true);
								}
						}
				}
		}

		/// <summary>
		/// soundIndex must lie within AllAudioClips; this class uses 2, 5 and 6.
		/// </summary>
		public void PlayShortSound (int soundIndex)
		{
				AudioSource tempAudo = soundObj.GetComponent<AudioSource> ();	
				tempAudo.clip = AllAudioClips [soundIndex];
				tempAudo.Play ();
		}

		/// <summary>
		/// Level-mode result: stars come from the elapsed seconds (60 or less gives 3, 300 or less
		/// gives 2, above that 1, so 125 s gives 2) and are passed to Level.SetInfo.
		/// </summary>
		private void ShowLvOver ()
		{
				uiManager.m_youWin.SetActive (false);
				if (time <= 60) {
					m_starNum = 3;
				}else if(time <= 300){
					m_starNum = 2;
				} else if (time > 300) {
						m_starNum = 1;
				}
				uiManager.m_GuanQia.GetComponent<Level> ().SetInfo (m_currentLvNum,m_starNum,1);
				uiManager.ShowOver ();
				
				m_count = 0;

				// Fireworks come on one at a time 0.3 s apart (0.3, 0.6, 0.9 s and so on), and all
				// are hidden at 2 s.
				for (int i = 0; i < yanHuanList.Count; i++) {	  
						Invoke ("CreateEff", 0.3f + i * 0.3f);
			
				}
				Invoke ("RemoveEff", 2);
		}
		/// <summary>
		/// Dice-mode result: shows this run's time and the best time, using the second digit set
		/// stored at numLists 10 to 19.
		/// </summary>
		private void ShowOver ()
		{
				uiManager.m_youWin.SetActive (false);
				uiManager.ShowOver ();
				float temp = Mathf.Floor (time);
				uiManager.timeList [0].sprite = uiManager.numLists [int.Parse (TimeControl (temp) [0].ToString ()) + 10];
				uiManager.timeList [1].sprite = uiManager.numLists [int.Parse (TimeControl (temp) [1].ToString ()) + 10];
				uiManager.timeList [2].sprite = uiManager.numLists [int.Parse (TimeControl (temp) [2].ToString ()) + 10];
				uiManager.timeList [3].sprite = uiManager.numLists [int.Parse (TimeControl (temp) [3].ToString ()) + 10];
				
				/***记录最快时间**/
				if (!PlayerPrefs.HasKey ("time")) {
						//最佳
						uiManager.timeList [4].sprite = uiManager.timeList [0].sprite;
						uiManager.timeList [5].sprite = uiManager.timeList [1].sprite;
						uiManager.timeList [6].sprite = uiManager.timeList [2].sprite;
						uiManager.timeList [7].sprite = uiManager.timeList [3].sprite;

						// The best time is stored in whole seconds under "time"; the first finish
						// becomes the best.
						PlayerPrefs.SetFloat ("time", Mathf.Floor (time));
				} else {
						// The best shown is the stored value, which is replaced afterwards only
						// when this run is faster.
						float temp1 = Mathf.Floor (PlayerPrefs.GetFloat ("time"));
						uiManager.timeList [4].sprite = uiManager.numLists [int.Parse (TimeControl (temp1) [0].ToString ()) + 10];
						uiManager.timeList [5].sprite = uiManager.numLists [int.Parse (TimeControl (temp1) [1].ToString ()) + 10];
						uiManager.timeList [6].sprite = uiManager.numLists [int.Parse (TimeControl (temp1) [2].ToString ()) + 10];
						uiManager.timeList [7].sprite = uiManager.numLists [int.Parse (TimeControl (temp1) [3].ToString ()) + 10];
						if (temp1 > Mathf.Floor (time)) {
								PlayerPrefs.SetFloat ("time", Mathf.Floor (time));
						}
				}

				m_count = 0;
				for (int i = 0; i < yanHuanList.Count; i++) {	  
						Invoke ("CreateEff", 0.3f + i * 0.3f);
			
				}
				Invoke ("RemoveEff", 5);
		}

		/// <summary>
		/// Resets the round: counters, timer and its digits, the dropped object, the pieces and
		/// both button lists, so GameStart can run again.
		/// </summary>
		public void GameOver ()
		{
				currentNum = 0;
				isAddButton = 0;
				time = 0;
				uiManager.minOne.sprite = uiManager.numLists [int.Parse (TimeControl (time) [0].ToString ())];
				uiManager.minTwo.sprite = uiManager.numLists [int.Parse (TimeControl (time) [1].ToString ())];
				uiManager.secOne.sprite = uiManager.numLists [int.Parse (TimeControl (time) [2].ToString ())];
				uiManager.secTwo.sprite = uiManager.numLists [int.Parse (TimeControl (time) [3].ToString ())];
				TimeControl (time);
				startTime = false;
				if(m_DownGo){
					Destroy (m_DownGo);
				}
				uiManager.wrongText.gameObject.SetActive (false);

				//Clear
				foreach (GameObject go in showBlocksList) {					
						Destroy (go);
				}
				foreach (GameObject go in removeBlocksList) {					
						Destroy (go);
				}
				showBlocksList.Clear ();
				removeBlocksList.Clear ();
				uiManager.removeButtonList.Clear ();
				uiManager.showButtonList.Clear ();

				noBlock = false;
				canDown = true;
		}

}
