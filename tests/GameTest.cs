using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game in the stand-in player, with its own saved progress.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string m_prefs = Path.GetTempFileName();
    protected readonly StringWriter m_out = new StringWriter();
    protected Player player;

    protected GameManager game { get { return player.game; } }
    protected UIManager ui { get { return player.ui; } }
    protected Level level { get { return player.level; } }

    /// <summary>Starts the player; saved lines are "key=value" progress kept from an earlier run.</summary>
    protected void Start(params string[] saved)
    {
        File.WriteAllLines(m_prefs, saved);
        player = new Player(m_prefs, m_out);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
            player.Run(command);
    }

    /// <summary>Opens a level of the open set and drops every piece, the last after thinking that many seconds.</summary>
    protected void Play(int lv, float think = 0)
    {
        Run("ChoiceLv " + lv, "StartGuanQia", "wait 2.3");
        while (game.showBlocksList.Count > 0)
        {
            if (game.showBlocksList.Count == 1)
                Engine.Run(think);
            Run("DownBlock", "wait 0.1");
        }
    }

    protected static bool Shown(Component c) { return c.gameObject.activeInHierarchy; }
    protected static bool Shown(GameObject go) { return go.activeInHierarchy; }
    protected static string Sprite(UnityEngine.UI.Image image) { return image.sprite.name; }

    /// <summary>The pieces by their prefab names, e.g. "piece3(Clone)" as 3.</summary>
    protected static int[] Pieces(System.Collections.Generic.IEnumerable<GameObject> pieces)
    {
        return pieces.Select(p => int.Parse(p.name.Substring(5, 1))).ToArray();
    }

    protected LevelBtn LevelButton(int lv)
    {
        return level.m_lvList[(lv - 1) / 16][(lv - 1) % 16].GetComponent<LevelBtn>();
    }

    protected string Saved(string key)
    {
        return File.ReadAllLines(m_prefs).First(l => l.StartsWith(key + "=")).Substring(key.Length + 1);
    }

    public void Dispose()
    {
        File.Delete(m_prefs);
    }
}
