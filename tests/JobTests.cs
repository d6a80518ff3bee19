using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of ../shared/GAME.md, through the player's scene and the game's handlers.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Launch_SeedsProgressLoadsLevelsAndStartsAdsAndAnalytics()
    {
        // Console.Out is swapped during Start to catch the ad lines printed on launch; the finally
        // puts it back even if Start throws, so later tests keep the real console.
        TextWriter console = Console.Out;
        var ads = new StringWriter();
        Console.SetOut(ads);
        try
        {
            Start();
        }
        finally
        {
            Console.SetOut(console);
        }
        // With nothing saved, set 2's progress is seeded from the shipped lvInfo2 data, and the
        // four sets load 20, 16, 16 and 16 levels.
        Assert.Equal(Player.LevelData("lvInfo2"), Saved("lvInfo2"));
        Assert.Equal(new[] { 20, 16, 16, 16 }, new[] { game.m_lvList1.Count, game.m_lvList2.Count, game.m_lvList3.Count, game.m_lvList4.Count });
        Assert.Equal("level 1-20", game.m_lvList1[19].name);
        Assert.Contains("[ad] banner", ads.ToString());
        Assert.Equal("YOUR_UMENG_APP_KEY", Umeng.Analytics.appKey);
        Assert.True(Shown(ui.startGame));
    }

    [Fact]
    public void ModeSelection_UnlocksFromProgressAndComesBackFromTheList()
    {
        // With levels 1 to 4 of set 1 unlocked and no other progress, only m_normal opens, and
        // m_random shows a lock sprite rather than a lock object.
        Start("lvInfo1=1.3.1/2.3.1/3.3.1/4.0.1");
        Run("GuanQia");
        Assert.False(Shown(ui.startGame));
        Assert.True(Shown(ui.m_choiceModeGo));
        Assert.True(ui.m_normal.interactable);
        Assert.False(Shown(ui.m_normalLock));
        Assert.False(ui.m_hard.interactable);
        Assert.False(ui.m_random.interactable);
        Assert.Equal("randomLock", Sprite(ui.m_random.GetComponent<UnityEngine.UI.Image>()));
        // Mode 3 goes through the locked m_hard button, so the player refuses it and prints why.
        Run("ChoiceMode 3");
        Assert.Contains("refused: m_hard is not interactable", m_out.ToString());
        Run("ChoiceMode 2", "BackModeGo");
        Assert.False(Shown(ui.m_GuanQia));
        Assert.True(Shown(ui.m_choiceModeGo));
    }

    [Fact]
    public void LevelList_ShowsNumbersLocksStarsAndPageCounter()
    {
        // Saved progress in which level 17, on the second page, is unlocked.
        Start("lvInfo1=1.2.1/2.0.1/" + string.Join("/", Enumerable.Range(3, 14).Select(lv => lv + ".0.0")) + "/17.0.1");
        Run("GuanQia", "ChoiceMode 1");
        Assert.True(Shown(level.type1));
        Assert.True(Shown(ui.m_typeEasy));
        // Digit sprites end in their digit: level 1's ones digit is 21, and its two saved stars
        // show the second star but not the third.
        Assert.Equal("21", Sprite(LevelButton(1).m_lvGe));
        Assert.True(Shown(LevelButton(1).m_start2));
        Assert.False(Shown(LevelButton(1).m_start3));
        Assert.True(Shown(LevelButton(2).m_unLock));
        Assert.True(Shown(LevelButton(3).m_lock));
        Assert.False(Shown(LevelButton(3).m_unLock));
        // The counter reads page 1 of 2, since set 1's twenty levels need two pages of 16.
        Assert.Equal("31", Sprite(level.m_frontGe));
        Assert.Equal("32", Sprite(level.m_backShi));
        Run("ChoiceLv 3");
        Assert.Contains("refused: level 3 is locked", m_out.ToString());
        // Level 17, the first button of page 2, is unlocked by its 17.0.1 entry, so its digits end
        // in 7 and 1; level 18 stays locked.
        Assert.False(LevelButton(17).m_lock.gameObject.activeSelf);
        Assert.Equal(new[] { "27", "21" }, new[] { Sprite(LevelButton(17).m_lvGe), Sprite(LevelButton(17).m_lvShi) });
        Assert.True(LevelButton(18).m_lock.gameObject.activeSelf);
        Run("drag -300", "ChoiceLv 17");
        Assert.True(Shown(ui.m_lvStart));
        Assert.Equal(new[] { "67", "61" }, new[] { Sprite(ui.m_lvNumGe), Sprite(ui.m_lvNumShi) });
    }

    [Fact]
    public void Paging_DragTurnsPagesWithinTheSet()
    {
        Start("lvInfo1=1.0.1/2.0.1/3.0.1/4.0.1");
        // Drags of 300 turn pages only within the set: a right drag on page 1 and a left drag on
        // page 2 leave the counter as it was.
        Run("GuanQia", "ChoiceMode 1", "drag 300");
        Assert.Equal("31", Sprite(level.m_frontGe));
        Run("drag -300");
        Assert.Equal("32", Sprite(level.m_frontGe));
        Assert.True(Shown(level.m_pageList[1]));
        Assert.False(Shown(level.m_pageList[0]));
        Run("drag -300");
        Assert.Equal("32", Sprite(level.m_frontGe));
        Run("drag 300");
        Assert.Equal("31", Sprite(level.m_frontGe));
        Assert.True(Shown(level.m_pageList[0]));
        Run("BackModeGo", "ChoiceMode 2");
        Assert.Equal("31", Sprite(level.m_frontGe));
        Assert.Equal("31", Sprite(level.m_backShi));
        // A set of twelve pages shows both digits of the total after a set of fewer than ten.
        level.OnScrollPageChanged(12, 0);
        Assert.True(Shown(level.m_backGe));
        Assert.Equal("32", Sprite(level.m_backGe));
    }

    [Fact]
    public void LevelStartPanel_ShowsNumberAndSavedStarsAndClosesBackToTheList()
    {
        Start("lvInfo1=1.2.1/2.0.1");
        Run("GuanQia", "ChoiceMode 1", "ChoiceLv 1");
        Assert.True(Shown(ui.m_lvStart));
        Assert.False(Shown(ui.m_GuanQia));
        Assert.Equal("61", Sprite(ui.m_lvNumGe));
        Assert.True(Shown(ui.m_startStar2));
        Assert.False(Shown(ui.m_startStar3));
        Run("CloseBan");
        Assert.False(Shown(ui.m_lvStart));
        Assert.True(Shown(ui.m_GuanQia));
    }

    [Fact]
    public void PlayLevel_PlacesTheLevelThePiecesTheirButtonsTheTimerAndTheHint()
    {
        Start();
        Run("GuanQia", "ChoiceMode 1", "ChoiceLv 1", "StartGuanQia");
        Assert.Equal("level 1-1(Clone)", game.m_DownGo.name);
        Assert.Equal(game.parentObj.transform, game.m_DownGo.transform.parent);
        // Level 1 leaves out 2 and 5 and has 7, 6, 4 and 0 placed.
        Assert.Equal(new[] { 1, 3, 8 }, Pieces(game.showBlocksList));
        // Only pieces after the current one get a button, so blockButton1 stays hidden; button 8
        // targets piece 8, third in the queue.
        Assert.Equal(game.showBlocksList[0], game.currentBlock);
        Assert.Equal(new[] { "blockButton3", "blockButton8" }, ui.blockButtonList.Where(Shown).Select(b => b.name));
        Assert.Equal(game.showBlocksList[2], ui.blockButtonList[8].GetComponent<BlockButton>().tagetGO);
        // The timer and the first help hint are still off at 2.1 seconds and on by 3.3.
        Run("wait 2.1");
        Assert.False(game.startTime);
        Assert.False(Shown(ui.xinShouHelp1));
        Run("wait 1.2");
        Assert.True(game.startTime);
        Assert.True(Shown(ui.xinShouHelp1));
        Assert.Equal("1", Sprite(ui.secTwo));
        // A level whose placed pieces all sit above both left-out ones still leaves out both.
        game.m_LvText1 = new TextAsset("1:2.5,7.6,0");
        // Leaving and starting level 1 again applies the replaced text, giving 0 to 8 without 2,
        // 5, 7 and 6.
        Run("QiutGame", "ChoiceMode 1", "ChoiceLv 1", "StartGuanQia");
        Assert.Equal(new[] { 0, 1, 3, 4, 8 }, Pieces(game.showBlocksList));
        Assert.Equal(new[] { "blockButton1", "blockButton3", "blockButton4", "blockButton8" }, ui.blockButtonList.Where(Shown).Select(b => b.name));
    }

    [Fact]
    public void PickPiece_ButtonSwapsTheCurrentPieceAndNextPreviousStep()
    {
        Start();
        Run("GuanQia", "ChoiceMode 1", "ChoiceLv 1", "StartGuanQia", "NextBlock");
        Assert.Equal(game.showBlocksList[1], game.currentBlock);
        Run("PreviousBlock");
        Assert.Equal(game.showBlocksList[0], game.currentBlock);
        // Picking piece 8 gives piece 1, current before, its button back, placed right of
        // blockButton3 and pointing at piece 1.
        Run("ChouseBlock 2");
        Assert.Equal(game.showBlocksList[2], game.currentBlock);
        Assert.Equal(new[] { "blockButton3", "blockButton1" }, ui.blockButtonList.Where(Shown).OrderBy(b => b.transform.localPosition.x).Select(b => b.name));
        Assert.Equal(game.showBlocksList[0], ui.blockButtonList[1].GetComponent<BlockButton>().tagetGO);
        Run("wait 2.3", "NextBlock", "DownBlock", "wait 0.1", "NextBlock");
        Assert.Equal(game.showBlocksList[1], game.currentBlock);
        Assert.Equal(new[] { "blockButton1" }, ui.blockButtonList.Where(Shown).Select(b => b.name));
        // Two steps back from the second of two pieces land on the first, so PreviousBlock stops
        // at the queue's start rather than wrapping.
        Run("PreviousBlock", "PreviousBlock");
        Assert.Equal(game.showBlocksList[0], game.currentBlock);
        while (game.showBlocksList.Count > 0)
            Run("DownBlock", "wait 0.1");
        Run("wait 3");
        Assert.True(Shown(ui.m_lvOver));
        Assert.StartsWith("1.3.1/2.0.1", Saved("lvInfo1"));
    }

    [Fact]
    public void TurnPiece_DragTurnsAQuarterTurnWithSoundAndPreview()
    {
        Start();
        // The first piece is dropped so the swipes turn the next one; a sideways swipe of 200
        // gives a quarter turn about y, matched by the preview.
        Run("GuanQia", "ChoiceMode 1", "ChoiceLv 1", "StartGuanQia", "wait 0.1", "DownBlock", "wait 0.1", "swipe 200 0", "wait 0.1");
        Assert.Equal(new Vector3(0, 90, 0), game.currentBlock.transform.localEulerAngles);
        Assert.Equal(new Vector3(0, 90, 0), game.cloneBlock.transform.localEulerAngles);
        Assert.Equal("sound5", game.soundObj.GetComponent<AudioSource>().clip.name);
        Run("swipe 0 200", "wait 0.1");
        Assert.Equal(new Vector3(90, 90, 0), game.currentBlock.transform.localEulerAngles);
        // A downward swipe undoes the quarter turn about x that the upward one added.
        Run("swipe 0 -200", "click", "wait 0.1");
        Assert.Equal(new Vector3(0, 90, 0), game.currentBlock.transform.localEulerAngles);
        Assert.Equal(new Vector3(0, 90, 0), game.cloneBlock.transform.localEulerAngles);
    }

    [Fact]
    public void DropPiece_PreviewLandsThenThePieceLandsAndTheNextComes()
    {
        Start();
        Run("GuanQia", "ChoiceMode 1", "ChoiceLv 1", "StartGuanQia", "wait 0.1");
        // The piece waits at height 15 while its preview, a copy of it, sits at the landing spot
        // at height 0; only the preview's collider is on.
        GameObject piece = game.currentBlock, preview = game.cloneBlock;
        Assert.Equal(new Vector3(0, 15, 0), piece.transform.position);
        Assert.Equal(new Vector3(0, 0, 0), preview.transform.position);
        Assert.Equal("piece1(Clone)(Clone)", preview.name);
        Assert.True(preview.GetComponent<BoxCollider>().enabled);
        Assert.False(piece.GetComponent<BoxCollider>().enabled);
        // Landing destroys the preview, moves the piece to its spot and records it in
        // removeBlocksList; piece 3 then takes over with a new preview.
        Run("DownBlock", "wait 0.1");
        Assert.True(preview == null);
        Assert.Equal(new Vector3(0, 0, 0), piece.transform.position);
        Assert.Equal(new[] { piece }, game.removeBlocksList);
        Assert.Equal(game.showBlocksList[0], game.currentBlock);
        Assert.Equal(new Vector3(0, 15, 0), game.currentBlock.transform.position);
        Assert.Equal(new Vector3(0, 0, 0), game.cloneBlock.transform.position);
        Assert.Equal("piece3(Clone)(Clone)", game.cloneBlock.name);
        Assert.Equal(new[] { "blockButton8" }, ui.blockButtonList.Where(Shown).Select(b => b.name));
    }

    [Fact]
    public void Undo_LiftsTheLastPlacedPieceBackIntoTheQueue()
    {
        Start();
        Run("GuanQia", "ChoiceMode 1", "ChoiceLv 1", "StartGuanQia", "wait 0.1", "DownBlock", "wait 0.1");
        GameObject placed = game.removeBlocksList[0];
        // The lift takes between 0.5 and 1.1 seconds; midway the piece is between heights 1 and 14
        // and drops are blocked.
        Run("BackBlock", "wait 0.5");
        Assert.InRange(placed.transform.position.y, 1, 14);
        Assert.False(game.canDown);
        Run("wait 0.6");
        // Back at height 15, the piece is current again, and the queue and buttons are as at the
        // level's start.
        Assert.Equal(placed, game.currentBlock);
        Assert.Equal(new Vector3(0, 15, 0), placed.transform.position);
        Assert.Empty(game.removeBlocksList);
        Assert.Equal(new[] { 1, 3, 8 }, Pieces(game.showBlocksList));
        Assert.Equal("sound3", game.soundObj.GetComponent<AudioSource>().clip.name);
        Assert.Equal(new[] { "blockButton3", "blockButton8" }, ui.blockButtonList.Where(Shown).Select(b => b.name));
    }

    [Fact]
    public void FinishLevel_WinsStarsSavesUnlocksAndShowsTheInterstitial()
    {
        Start("lvInfo1=1.3.1/2.3.1/3.3.1/4.3.1/5.0.1");
        Run("GuanQia", "ChoiceMode 1");
        // The interstitial is ready when the last piece lands and is no longer ready once the
        // result panel's stars are done.
        Play(5);
        Assert.True(game.ad.isInterstitialReady());
        Assert.True(Shown(ui.m_youWin));
        // The win banner comes first; the result panel follows by 2.1 seconds, and the third star
        // and a firework by 3.1.
        Run("wait 2.1");
        Assert.True(Shown(ui.m_lvOver));
        Assert.False(Shown(ui.m_star2));
        Run("wait 1");
        Assert.True(Shown(ui.m_star3));
        Assert.True(Shown(game.yanHuanList[0]));
        Assert.False(game.ad.isInterstitialReady());
        // Level 5 gets three stars and only level 6 is unlocked; level 7 stays locked.
        Assert.StartsWith("1.3.1/2.3.1/3.3.1/4.3.1/5.3.1/6.0.1/7.0.0", Saved("lvInfo1"));
        Assert.True(LevelButton(6).m_unLock.activeSelf);
    }

    [Fact]
    public void NextRestartQuit_OpenTheNextLevelAgainOrGoBack()
    {
        // Set 3's progress up to level 4 lets mode 4 open, and all 16 levels of set 4 are
        // unlocked, so 15 and 16 can be played at once.
        Start("lvInfo3=1.0.1/2.0.1/3.0.1/4.0.1", "lvInfo4=" + string.Join("/", Enumerable.Range(1, 16).Select(k => k + ".0.1")));
        Run("GuanQia", "ChoiceMode 4");
        Play(15);
        Run("wait 3", "NextLv");
        Assert.True(Shown(ui.m_lvStart));
        Assert.Equal("66", Sprite(ui.m_lvNumGe));
        Assert.Empty(game.showBlocksList);
        Run("StartGuanQia", "OptionRs");
        Assert.Equal(16, game.m_currentLvNum);
        Assert.True(Shown(ui.m_lvStart));
        Assert.Empty(game.showBlocksList);
        Run("StartGuanQia", "QiutGame");
        Assert.True(Shown(ui.m_choiceModeGo));
        Assert.False(Shown(ui.inGame));
        Run("ChoiceMode 4");
        // Level 16 is the set's last, so NextLv goes back to the mode choice instead of opening a
        // start panel.
        Play(16);
        Run("wait 3", "NextLv");
        Assert.True(Shown(ui.m_choiceModeGo));
        Assert.False(Shown(ui.m_lvStart));
    }

    [Fact]
    public void FreePlay_DiceLeaveTwoPiecesOutAndTheBestTimeIsKept()
    {
        // The saved best of 125 seconds shows as 0205, in sprites whose names end in those digits.
        Start("lvInfo3=1.3.1/2.0.1", "time=125");
        Run("GuanQia", "StartBtnClick", "wait 0.6");
        Assert.True(Shown(ui.m_shaizi));
        Assert.Equal("dice" + game.randomNum2, Sprite(ui.m_shaiziOver1));
        Assert.Equal("dice" + game.randomNum, Sprite(ui.m_shaiziOver2));
        Assert.Equal(new[] { "40", "42", "40", "45" }, new[] { ui.m_minShi, ui.m_minGe, ui.m_secShi, ui.m_secGe }.Select(Sprite));
        Run("wait 2.5");
        // The queue is 0 to 8 minus both dice: dice of 3 and 7 leave 0, 1, 2, 4, 5, 6 and 8.
        Assert.Equal(Enumerable.Range(0, 9).Where(k => k != game.randomNum && k != game.randomNum2), Pieces(game.showBlocksList));
        while (game.showBlocksList.Count > 0)
            Run("DownBlock", "wait 0.1");
        Run("wait 2");
        Assert.True(Shown(ui.over));
        // The end panel's second group of four digits reads 0205, while the saved time becomes 0.
        Assert.Equal(new[] { "10", "12", "10", "15" }, ui.timeList.Skip(4).Select(Sprite));
        Assert.Equal("0", Saved("time"));
        Run("RandomRS");
        Assert.True(Shown(ui.m_shaizi));
        Assert.Empty(game.showBlocksList);
    }

    [Fact]
    public void Settings_PanelsPauseTheTimerSoundToggleAndQuit()
    {
        Start();
        Run("GuanQia", "ChoiceMode 1", "ChoiceLv 1", "Setting", "CloseBan", "wait 3");
        Assert.False(Shown(ui.m_lvOver));
        // Once the timer runs, the settings panel stops it, and closing the panel starts it again.
        Run("GuanQia", "ChoiceMode 1", "ChoiceLv 2", "ChoiceLv 1", "StartGuanQia", "wait 3", "Setting", "wait 1");
        Assert.True(Shown(ui.option));
        Assert.False(game.startTime);
        Run("CloseBan", "wait 0.1");
        Assert.True(game.startTime);
        // The switch stops the camera's music and shows the off icon; a second press plays the
        // music again.
        Run("Setting", "SoundCloseOn");
        Assert.False(game.isSoundOn);
        Assert.True(Shown(ui.soundOff));
        Assert.False(Camera.main.GetComponent<AudioSource>().isPlaying);
        Run("SoundCloseOn");
        Assert.True(game.isSoundOn && Shown(ui.soundOpen));
        Assert.True(Camera.main.GetComponent<AudioSource>().isPlaying);
        Run("About");
        Assert.True(Shown(ui.about));
        Run("BackMain");
        Assert.True(Shown(ui.quit));
        Run("CloseQuit", "key Escape");
        Assert.True(Shown(ui.quit));
        Run("CloseQuit", "HelpImage");
        Assert.True(Shown(ui.bigHelpImg));
        Run("click");
        Assert.False(Shown(ui.bigHelpImg) || Shown(ui.quit));
        Run("QuitApp");
        Assert.True(Application.quitRequested);
    }
}
