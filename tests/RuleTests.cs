/*
 * Checks the rules under the jobs, mostly by calling the game's methods directly: saved progress
 * and its padding, mode unlocks, the time format, stars from the time taken, level data parsing,
 * the dice and the one-off unlock hint. Progress entries read level.stars.flag, joined by slashes.
 */
using System.Linq;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Progress_SetInfoKeepsTheBestScoreUnlocksTheNextAndGetScoreReadsIt()
    {
        Start("lvInfo1=1.2.1/2.0.0");
        Run("GuanQia", "ChoiceMode 1");
        // SetInfo keeps the best score: 1 star on level 1's saved 2 keeps 2 but still unlocks
        // level 2, and 3 stars raises it.
        level.SetInfo(1, 1, 1);
        Assert.StartsWith("1.2.1/2.0.1/3.0.0", Saved("lvInfo1"));
        level.SetInfo(1, 3, 1);
        Assert.StartsWith("1.3.1/2.0.1/3.0.0", Saved("lvInfo1"));
        // On level 20, the last, the stars are saved but its own flag stays 0 and no level 21 is
        // added; GetScoreByLv(21) gives 0.
        level.SetInfo(20, 2, 1);
        Assert.EndsWith("/19.0.0/20.2.0", Saved("lvInfo1"));
        Assert.Equal(3, level.GetScoreByLv(1));
        Assert.Equal(2, level.GetScoreByLv(20));
        Assert.Equal(0, level.GetScoreByLv(21));
        Assert.Equal(2, LevelButton(20).GetStarNum());
    }

    [Fact]
    public void SavedProgress_KeepsEverySavedEntryAndAddsNewlyShippedLevels()
    {
        string normal = string.Join("/", Enumerable.Range(1, 16).Select(k => k + ".1.1"));
        Start("lvInfo1=1.3.1/2.2.1/3.0.1", "lvInfo2=" + normal);
        // Saved entries stay and set 1 is padded to 20 levels with n.0.0; set 2's full 16 are kept
        // as saved.
        Assert.Equal("1.3.1/2.2.1/3.0.1/" + string.Join("/", Enumerable.Range(4, 17).Select(k => k + ".0.0")), Saved("lvInfo1"));
        Assert.Equal(normal, Saved("lvInfo2"));
        Run("GuanQia", "ChoiceMode 1");
        Assert.True(LevelButton(1).m_start3.gameObject.activeSelf);
        Assert.True(LevelButton(2).m_start2.gameObject.activeSelf && !LevelButton(2).m_start3.gameObject.activeSelf);
        Assert.True(LevelButton(3).m_unLock.activeSelf && !LevelButton(3).m_start1.gameObject.activeSelf);
        Assert.All(Enumerable.Range(4, 13), lv => Assert.True(LevelButton(lv).m_lock.gameObject.activeSelf));
    }

    [Theory]
    [InlineData("lvInfo1=1.0.1/2.0.1/3.0.1/4.0.1", true, false, false, false)]
    [InlineData("lvInfo2=1.0.1/2.0.1/3.0.1/4.0.1", false, true, false, false)]
    [InlineData("lvInfo3=1.0.1/2.0.1/3.0.0", false, false, false, true)]
    [InlineData("lvInfo3=1.0.1/2.0.1/3.0.1/4.0.1", false, false, true, true)]
    public void ModeUnlocks_FollowTheProgressOfTheSetBefore(string saved, bool normal, bool hard, bool hell, bool random)
    {
        Start(saved);
        Run("GuanQia");
        // In rows 3 and 4, set 3's levels 1 and 2 open m_random, while m_hell opens only in the
        // row that also unlocks levels 3 and 4.
        Assert.Equal(new[] { normal, hard, hell, random }, new[] { ui.m_normal, ui.m_hard, ui.m_hell, ui.m_random }.Select(b => b.interactable));
        Assert.Equal(new[] { !normal, !hard, !hell }, new[] { ui.m_normalLock, ui.m_hardLock, ui.m_hellLock }.Select(Shown));
    }

    [Fact]
    public void TimeControl_FormatsWholeSecondsAsFourDigits()
    {
        Start();
        // Two-digit minutes then seconds: 125 s is 2 min 5 s, giving 0205, and 600 s gives 1000.
        Assert.Equal(new[] { "0000", "0005", "0059", "0205", "1000" }, new[] { 0f, 5, 59, 125, 600 }.Select(game.TimeControl));
    }

    [Theory]
    [InlineData(57, 3)]
    [InlineData(62, 2)]
    [InlineData(302, 1)]
    public void Stars_ComeFromTheTimeTaken(float think, int stars)
    {
        Start();
        Run("GuanQia", "ChoiceMode 1");
        // Think time passes before the last drop, so it sets the level's time: 57 s earns three
        // stars, 62 s two and 302 s one.
        Play(1, think);
        Run("wait 3");
        Assert.Equal(stars, game.m_starNum);
        Assert.StartsWith("1." + stars + ".1/2.0.1", Saved("lvInfo1"));
        Assert.Equal(stars, new[] { ui.m_star1, ui.m_star2, ui.m_star3 }.Count(Shown));
    }

    [Fact]
    public void LevelData_LeavesOutTheOutAndDownPiecesAndTheButtonsFollow()
    {
        Start();
        for (int set = 1; set <= 4; set++)
        {
            string[] levels = Player.LevelData("lvText" + set).Split(';');
            for (int lv = 0; lv < levels.Length; lv++)
            {
                string[] parts = levels[lv].Split(':')[1].Split(',');
                // The first two comma fields, joined by dots, are the left-out and placed pieces:
                // 1:2.5,7.6,0 removes 2, 5, 7 and 6, leaving 0, 1, 3, 4 and 8.
                int[] removed = (parts[0] + "." + parts[1]).Split('.').Select(int.Parse).ToArray();
                game.m_levelType = set;
                game.m_ChoiceType = 1;
                game.JiexiString(lv);
                game.GameStart();
                int[] pieces = Pieces(game.showBlocksList);
                Assert.Equal(Enumerable.Range(0, 9).Except(removed), pieces);
                // Every queued piece but the first gets a button, in queue order and pointing at
                // that piece.
                Assert.Equal(pieces.Skip(1).Select(k => "blockButton" + k), ui.showButtonList.Select(b => b.name));
                Assert.Equal(game.showBlocksList.Skip(1), ui.showButtonList.Select(b => b.GetComponent<BlockButton>().tagetGO));
                game.GameOver();
            }
        }
    }

    [Fact]
    public void Dice_NeverRepeatThePreviousRoll()
    {
        Start("lvInfo3=1.0.1/2.0.1");
        Run("GuanQia", "StartBtnClick");
        for (int roll = 0; roll < 20; roll++)
        {
            int previous = game.randomNum, previous2 = game.randomNum2;
            Run("RandomRS");
            Assert.InRange(game.randomNum, 1, 6);
            Assert.InRange(game.randomNum2, 7, 8);
            // randomNum2 only takes 7 or 8, so never repeating makes it alternate between them.
            Assert.NotEqual(previous, game.randomNum);
            Assert.NotEqual(previous2, game.randomNum2);
        }
    }

    [Fact]
    public void UnlockHint_ShowsOnceAfterTheThirdLevelAndDelaysTheResult()
    {
        Start("lvInfo1=1.3.1/2.3.1/3.0.1");
        Run("GuanQia", "ChoiceMode 1");
        Play(3);
        Run("wait 2.1");
        Assert.True(Shown(ui.m_tishi1));
        Assert.False(Shown(ui.m_lvOver));
        Run("wait 2.5");
        Assert.False(Shown(ui.m_tishi1));
        Assert.True(Shown(ui.m_lvOver));
        // Replayed, the same level shows the result at 2.1 seconds, so the hint comes only the
        // first time.
        Run("ReStart");
        Play(3);
        Run("wait 2.1");
        Assert.False(Shown(ui.m_tishi1));
        Assert.True(Shown(ui.m_lvOver));
    }
}
