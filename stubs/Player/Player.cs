// Stands in for the Unity player: builds the game's scene in code, as the Inspector would have
// wired it, with blank placeholders for the art, then runs typed commands, one a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    // Each line: a parent, then the UIManager and Level fields placed under it; '-' starts hidden.
    static readonly string[] Layout =
    {
        "Canvas: startGame -m_choiceModeGo -m_mohu -m_GuanQia -inGame -m_shaizi -ban -option -quit -about -over -m_lvOver -m_lvStart -m_lvEff -fade -bigHelpImg",
        "m_choiceModeGo: m_normal m_normalLock m_hard m_hardLock m_hell m_hellLock m_random",
        "m_GuanQia: m_typeEasy m_typeNormal m_typeHard m_typeHell m_frontShi m_frontGe m_backShi m_backGe type1 type2 type3 type4",
        "inGame: m_readyStart m_nowlevel m_topTime minOne minTwo secOne secTwo m_other jiugong -wrongText -m_youWin -xinShouHelp1 -xinShouHelp2 -xinShouHelp3 -m_tishi1 -m_tishi2 -m_tishi3 -m_tishi4",
        "m_nowlevel: m_numBai m_numShi m_numGe",
        "m_topTime: m_minShi m_minGe m_secShi m_secGe",
        "m_other: m_leftBtn -blockButtonList",
        "m_shaizi: m_shaizi1 m_shaizi2 -m_shaiziOver1 -m_shaiziOver2 -m_cubeList",
        "option: soundOpen -soundOff soundPoint",
        "over: timeList",
        "m_lvOver: -m_star1 -m_star2 -m_star3",
        "m_lvStart: m_lvNumBai m_lvNumShi m_lvNumGe -m_startStar1 -m_startStar2 -m_startStar3",
    };

    public GameManager game;
    public UIManager ui;
    public Level level;
    private readonly TextWriter m_out;

    public static void Main(string[] args)
    {
        var player = new Player(args.Length > 0 ? args[0] : "PlayerPrefs.txt", Console.Out);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            try
            {
                player.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
    }

    /// <summary>Builds and loads the scene, keeping saved progress in prefsFile, and runs its first frame.</summary>
    public Player(string prefsFile, TextWriter output)
    {
        m_out = output;
        Engine.Reset(prefsFile);
        new GameObject("Main Camera", typeof(Camera), typeof(AudioSource)).GetComponent<AudioSource>().clip = new AudioClip("music");
        Camera.main.GetComponent<AudioSource>().Play();
        new GameObject("EventSystem", typeof(EventSystem));
        game = new GameObject("GameManager").AddComponent<GameManager>();
        game.parentObj = new GameObject("pieces");
        game.soundObj = new GameObject("sound", typeof(AudioSource));
        game.effectObj = Prefab("effect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        for (int k = 0; k < 9; k++)
            game.allBlocksList.Add(Prefab("piece" + k, typeof(Blocks), typeof(BoxCollider)));
        game.AllAudioClips = Enumerable.Range(0, 10).Select(k => new AudioClip("sound" + k)).ToArray();
        for (int s = 1; s <= 4; s++)
        {
            string levels = LevelData("lvText" + s);
            typeof(GameManager).GetField("m_LvText" + s).SetValue(game, new TextAsset(levels));
            typeof(GameManager).GetField("m_LvInfo" + s).SetValue(game, new TextAsset(LevelData("lvInfo" + s)));
            for (int k = 1; k <= levels.Split(';').Length; k++)
                Resources.Add("lv" + s, Prefab("level " + s + "-" + k));
        }

        GameObject canvas = Ui("Canvas", null, true);
        ui = canvas.AddComponent<UIManager>();
        game.UIManager = canvas;
        for (int k = 0; k < 5; k++)
            game.yanHuanList.Add(Ui("firework" + k, canvas.transform, false));
        ui.numLists = Enumerable.Range(0, 70).Select(k => new Sprite("" + k)).ToList();
        ui.m_shaiziOverList = Enumerable.Range(0, 9).Select(k => new Sprite("dice" + k)).ToList();
        ui.m_gang = new Sprite("-");
        ui.m_randomLock = new Sprite("randomLock");
        ui.m_randomUnlock = new Sprite("randomUnlock");
        var objects = new Dictionary<string, GameObject> { { "Canvas", canvas } };
        foreach (string line in Layout)
        {
            Transform parent = objects[line.Split(':')[0]].transform;
            foreach (string token in line.Split(':')[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string name = token.TrimStart('-');
                FieldInfo field = typeof(UIManager).GetField(name) ?? typeof(Level).GetField(name);
                object owner = field.DeclaringType == typeof(Level) ? level : ui;
                if (field.FieldType.IsGenericType)
                {
                    var list = (IList)Activator.CreateInstance(field.FieldType);
                    for (int k = 0; k < (name == "timeList" ? 8 : 9); k++)
                        list.Add(Part(field.FieldType.GetGenericArguments()[0], name.Replace("m_", "").Replace("List", "") + k, parent, token[0] != '-'));
                    field.SetValue(owner, list);
                    continue;
                }
                object part = Part(field.FieldType, name, parent, token[0] != '-');
                field.SetValue(owner, part);
                objects[name] = part as GameObject ?? ((Component)part).gameObject;
                if (name == "m_GuanQia")
                    level = objects[name].AddComponent<Level>();
            }
        }
        foreach (Component c in new Component[] { ui.m_leftBtn, ui.m_star2, ui.m_star3 })
            c.gameObject.AddComponent<Animator>();
        foreach (Button button in ui.blockButtonList)
            button.gameObject.AddComponent<BlockButton>();

        var pageLists = new[] { "m_pageList", "m_pageList1", "m_pageList2", "m_pageList3" };
        for (int s = 1; s <= 4; s++)
        {
            GameObject type = (GameObject)typeof(Level).GetField("type" + s).GetValue(level);
            typeof(Level).GetField("scrollPage" + s).SetValue(level, type.AddComponent<ScrollPage>());
            var pages = new List<GameObject>();
            for (int p = 0; p * 16 < Resources.LoadAll("lv" + s).Length; p++)
            {
                pages.Add(Ui("page" + (p + 1), type.transform, true));
                LevelPage page = pages[p].AddComponent<LevelPage>();
                for (int k = 1; k <= 16; k++)
                    page.m_itemList.Add(LevelButton("level" + (p * 16 + k), pages[p].transform));
            }
            typeof(Level).GetField(pageLists[s - 1]).SetValue(level, pages);
        }
        Engine.Load();
        Engine.Frame();
    }

    /// <summary>A level data file of src/Levels, shipped beside the game.</summary>
    public static string LevelData(string name)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels", name + ".txt"));
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>A UI object for a field of the given type: a GameObject, an Image, or a Button with its Image.</summary>
    static object Part(Type type, string name, Transform parent, bool active)
    {
        GameObject go = Ui(name, parent, active);
        if (type == typeof(GameObject))
            return go;
        if (type == typeof(Button))
            go.AddComponent<Image>();
        return go.AddComponent(type);
    }

    /// <summary>A level button locked, as a fresh prefab is: its number and stars under the hidden unlocked look.</summary>
    static GameObject LevelButton(string name, Transform parent)
    {
        GameObject go = Ui(name, parent, true);
        LevelBtn btn = go.AddComponent<LevelBtn>();
        btn.m_lock = Ui("lock", go.transform, true).AddComponent<Image>();
        btn.m_unLock = Ui("unlock", go.transform, false);
        btn.m_lvBai = Ui("bai", btn.m_unLock.transform, true).AddComponent<Image>();
        btn.m_lvShi = Ui("shi", btn.m_unLock.transform, true).AddComponent<Image>();
        btn.m_lvGe = Ui("ge", btn.m_unLock.transform, true).AddComponent<Image>();
        btn.m_start1 = Ui("star1", btn.m_unLock.transform, false).AddComponent<Image>();
        btn.m_start2 = Ui("star2", btn.m_unLock.transform, false).AddComponent<Image>();
        btn.m_start3 = Ui("star3", btn.m_unLock.transform, false).AddComponent<Image>();
        return go;
    }

    /// <summary>Runs one typed command.</summary>
    public void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        float a, b;
        float.TryParse(w.Length > 1 ? w[1] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out a);
        float.TryParse(w.Length > 2 ? w[2] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out b);
        switch (w[0])
        {
            case "wait":
                Engine.Run(a);
                return;
            case "swipe":
            case "click":
                // Clicks and swipes always start at screen point (500, 500) and take two frames,
                // press then release. In Unity the pointer position comes from the device and
                // frames run on their own.
                Input.PressMouse(new Vector3(500, 500, 0));
                Engine.Frame();
                Input.ReleaseMouse(new Vector3(500 + a, 500 + b, 0));
                Engine.Frame();
                return;
            case "drag":
                // A drag here reaches every shown object that has an end-drag handler and calls
                // only OnEndDrag, moving 500 + a along x. Unity's EventSystem sends begin, drag
                // and end events to the object under the pointer.
                foreach (GameObject go in Shown(Engine.Roots()).ToList())
                    if (go.GetComponent<IEndDragHandler>() != null)
                        go.GetComponent<IEndDragHandler>().OnEndDrag(new PointerEventData(EventSystem.current) { pressPosition = new Vector2(500, 500), position = new Vector2(500 + a, 500) });
                return;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(w[1]));
                Engine.Frame();
                return;
            case "show":
                Show(Engine.Roots(), 0);
                return;
            case "ChoiceLv":
                int lv = (int)a - 1;
                GameObject levelBtn = lv >= 0 && lv / 16 < level.m_lvList.Count ? level.m_lvList[lv / 16][lv % 16] : null;
                if (levelBtn == null || !levelBtn.activeInHierarchy)
                    m_out.WriteLine("refused: level " + a + " is not on screen");
                else if (levelBtn.GetComponent<LevelBtn>().m_lock.gameObject.activeSelf)
                    m_out.WriteLine("refused: level " + a + " is locked");
                else
                    ui.ChoiceLv(levelBtn);
                return;
            case "ChouseBlock":
                List<Button> row = ui.blockButtonList.Where(x => x.gameObject.activeInHierarchy).OrderBy(x => x.transform.localPosition.x).ToList();
                if (a < 1 || a > row.Count)
                    m_out.WriteLine("refused: no block button " + a + " in the row");
                else
                    ui.ChouseBlock(row[(int)a - 1]);
                return;
        }
        Button locked = w[0] == "StartBtnClick" ? ui.m_random : w[0] != "ChoiceMode" || a < 2 ? null : new[] { ui.m_normal, ui.m_hard, ui.m_hell }[(int)a - 2];
        MethodInfo handler = typeof(UIManager).GetMethod(w[0], BindingFlags.Public | BindingFlags.Instance);
        ParameterInfo[] parameters = handler == null ? null : handler.GetParameters();
        if (locked != null && !locked.gameObject.activeInHierarchy)
            m_out.WriteLine("refused: " + locked.name + " is not on screen");
        else if (locked != null && !locked.interactable)
            m_out.WriteLine("refused: " + locked.name + " is not interactable");
        else if (handler == null || parameters.Length > 1 || parameters.Length == 1 && parameters[0].ParameterType != typeof(int))
            m_out.WriteLine("unknown command: " + w[0]);
        else
            handler.Invoke(ui, parameters.Length == 0 ? null : new object[] { (int)a });
    }

    static IEnumerable<GameObject> Shown(IEnumerable<GameObject> objects)
    {
        foreach (GameObject go in objects.Where(x => x.activeSelf))
        {
            yield return go;
            foreach (GameObject child in Shown(go.transform.Cast<Transform>().Select(t => t.gameObject)))
                yield return child;
        }
    }

    /// <summary>Prints each shown object under its parent, with its sprite, a locked button, a piece's place and the sound that plays.</summary>
    void Show(IEnumerable<GameObject> objects, int depth)
    {
        foreach (GameObject go in objects.Where(x => x.activeSelf))
        {
            string line = new string(' ', depth * 2) + go.name;
            if (go.GetComponent<Image>() != null && go.GetComponent<Image>().sprite)
                line += " [" + go.GetComponent<Image>().sprite.name + "]";
            if (go.GetComponent<Button>() != null && !go.GetComponent<Button>().interactable)
                line += " (not interactable)";
            if (go.GetComponent<Blocks>() != null)
                line += " at " + go.transform.position + " turned " + go.transform.localEulerAngles;
            if (go.GetComponent<AudioSource>() != null && go.GetComponent<AudioSource>().isPlaying)
                line += " plays " + go.GetComponent<AudioSource>().clip.name;
            m_out.WriteLine(line);
            Show(go.transform.Cast<Transform>().Select(t => t.gameObject), depth + 1);
        }
    }
}
