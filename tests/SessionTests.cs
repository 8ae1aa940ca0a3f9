/*
 * Plays the game end to end through the Game helpers. Each test starts a scene with Game.Start,
 * then drives it by calling the game manager's button handlers, pressing keys and waiting whole
 * frames. It then checks panels, saved values and what reached the plugin stubs. Waits count 60
 * frames a second, so Game.Wait(2.5) runs 150 frames. Starts given a folder from Game.Folder read
 * back what an earlier start saved there; the others get a new empty folder. NPBinding's services
 * are static fields, so scores and achievements reported in one test are still there in the tests
 * after it.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Default start is 1080x1920, English, Android, on an empty folder; the first launch already
    /// counts attendance day 1, signs in and sets the camera to 9.5.
    /// </summary>
    [Fact]
    public void FreshStartOnAnEnglishPhone()
    {
        var s = Game.Start();
        Assert.True(s.gm.title_eng.activeSelf);
        Assert.False(s.gm.title_kor.activeSelf);
        Assert.True(s.gm.mainPanel.activeSelf);
        Assert.Equal("0", s.gm.topScoreNumText[0].text);
        Assert.Equal("0", s.gm.coinNumText.text);
        Assert.Equal(1, s.saveLoad.attendanceCount);
        Assert.True(s.gm.BGMSound.isPlaying);
        Assert.True(s.gm.adremove.activeSelf);
        Assert.True(s.ads.bannerView.shown);
        Assert.Equal(9.5f, Camera.main.orthographicSize);
        Assert.Same(s.cat.playerIdleSpArray[0], s.cat.playerRenderer.sprite);
        Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
    }

    [Fact]
    public void KoreanIPhoneWithANotchWidensTheCameraAndMovesTheUI()
    {
        // A 1125x2436 screen gives a camera of 10.53 instead of 9.5, moves the top UI 63 units
        // down from 900 and moves the bottom UI 53 units up from -900.
        var s = Game.Start(width: 1125, height: 2436, language: SystemLanguage.Korean, platform: RuntimePlatform.IPhonePlayer);
        Assert.True(s.gm.title_kor.activeSelf);
        Assert.Equal(10.53f, Camera.main.orthographicSize);
        Assert.Equal(900 - 63, s.gm.TopUIs[0].position.y);
        Assert.Equal(-900 + 53, s.gm.BotUIs[0].position.y);
        s.gm.PlayGame();
        // 0.6 s is 36 frames, enough for the camera to widen to its in-play size, about 13.4 here
        // against about 12 on the default screen.
        Game.Wait(0.6);
        Assert.InRange(Camera.main.orthographicSize, 13.35f, 13.45f);
    }

    [Fact]
    public void ANewDayCountsAnAttendanceDayAndUnlocksItsCat()
    {
        // Both starts share one folder, so the second reads what Save wrote: day 2 dated yesterday
        // becomes day 3, which opens cat 4, shows the unlock popup and reports CatBakery_Played3
        // at 100.
        var folder = Game.Folder();
        var s = Game.Start(folder);
        s.saveLoad.attendanceCount = 2;
        s.saveLoad.lastPlayDate = DateTime.Now.Date.AddDays(-1);
        s.saveLoad.Save();
        s = Game.Start(folder);
        Assert.Equal(3, s.saveLoad.attendanceCount);
        Assert.True(s.saveLoad.player_opened[4]);
        Assert.True(s.gm.achievePanel.activeSelf);
        Assert.Equal(100, NPBinding.GameServices.achievements["CatBakery_Played3"]);
    }
}

public class RoundTests
{
    [Fact]
    public void PassingBreadsScoresAndGivesCoins()
    {
        // Gravity is off, so the cat keeps its height and each gap sits 1 unit above it; each pass
        // is off centre and gives 1 point and 1 coin, two passes in 300 frames, without the
        // Purrfect label.
        var s = Game.Floating();
        Game.Gaps(s, 1f);
        Game.Wait(5);
        Assert.Equal(2, s.cat.score);
        Assert.Equal(2, s.saveLoad.coin);
        Assert.Equal("2", s.cat.scoreText.text);
        Assert.False(s.purrfect.gameObject.activeSelf);
        Assert.InRange(Camera.main.orthographicSize, 12f, 12.1f);
    }

    [Fact]
    public void APassAtTheGapCentreIsPurrfect()
    {
        // With the gap centred on the cat, a pass adds 1 plus bonusScore to the score but still
        // pays only 1 coin, so the bonus counts toward score alone.
        var s = Game.Floating();
        Game.Gaps(s, 0f);
        Game.Wait(3);
        Assert.Equal(1 + s.purrfect.bonusScore, s.cat.score);
        Assert.Equal(1, s.saveLoad.coin);
        Assert.True(s.purrfect.gameObject.activeSelf);
        Assert.Equal("+1 PURRFECT", s.purrfect.GetComponent<Text>().text);
    }

    [Fact]
    public void ATapLiftsTheCat()
    {
        var s = Game.Start();
        s.gm.PlayGame();
        Game.Wait(0.3);
        // Taken after 18 frames of falling; 6 frames after the tap the cat must be higher than
        // this.
        float y = s.cat.transform.position.y;
        Game.Press(KeyCode.Mouse0);
        Game.Wait(0.1);
        Assert.True(s.cat.transform.position.y > y);
    }

    [Fact]
    public void FallingOutEndsTheRunAndOffersToContinueASecondLater()
    {
        var s = Game.Start();
        s.gm.PlayGame();
        // With no taps the run ends within 72 frames, and the result sound and a 720 wide capture
        // come at once. The continue offer only shows after about 60 more frames.
        Game.Wait(1.2);
        Assert.False(s.cat.playing);
        Assert.True(s.gm.resultSound.isPlaying);
        Assert.Equal(720, s.gm.captureTexture.width);
        Assert.False(s.gm.continuePanel.activeSelf);
        Game.Wait(1);
        Assert.True(s.gm.continuePanel.activeSelf);
        Assert.False(s.gm.playPanel.activeSelf);
    }

    [Fact]
    public void HittingABreadEndsTheRunAndSavesAndReportsTheBestScore()
    {
        var s = Game.Floating();
        // One off-centre pass scores 1. Moving the gaps 5 units above the cat then ends the run on
        // the next bread. That saves bestscore 1, reports 1 to the "Score" leaderboard and shows 1
        // as the main screen's best.
        Game.Gaps(s, 1f);
        Game.Wait(3);
        Game.Gaps(s, 5f);
        Game.Wait(3);
        Assert.False(s.cat.playing);
        Assert.Equal(1, s.cat.score);
        Assert.True(s.gm.continuePanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("bestscore", 0));
        Assert.Equal(1, NPBinding.GameServices.scores["Score"]);
        Assert.Equal("1", s.gm.topScoreNumText[0].text);
    }
}

public class ReviveAndResultTests
{
    [Fact]
    public void TheRewardedAdRevivesOnceARound()
    {
        var s = Game.Start();
        Game.LoseRound(s);
        // Kept to check that the revived run's second ending destroys this texture and takes a new
        // capture.
        var firstCapture = s.gm.captureTexture;
        // Called while the continue offer is up, this revives the cat into play and counts one
        // revive.
        s.gm.showRewardAd();
        Assert.True(s.gm.playPanel.activeSelf);
        Assert.False(s.gm.continuePanel2.activeSelf);
        Assert.True(s.cat.playing);
        Assert.Equal(1, s.saveLoad.reviveCount);
        // The second loss in the same round goes to the result panel without a second continue
        // offer.
        Game.Wait(2.5);
        Assert.True(s.gm.resultPanel.activeSelf);
        Assert.True(firstCapture.destroyed);
        Assert.False(s.gm.captureTexture.destroyed);
    }

    [Fact]
    public void AFailedAdOnTheContinueOfferGoesToTheResult()
    {
        var s = Game.Start();
        Game.LoseRound(s);
        // A false ad result on the continue offer skips the revive and opens the result;
        // reviveCount stays 0.
        s.gm.resultRewardAd(false);
        Assert.True(s.gm.resultPanel.activeSelf);
        Assert.False(s.cat.playing);
        Assert.Equal(0, s.saveLoad.reviveCount);
    }

    [Fact]
    public void WithAdsRemovedTheContinueOfferRevivesAtOnce()
    {
        var s = Game.Start();
        // removeAd is set before the round, so the continue offer revives without showing an ad.
        s.saveLoad.removeAd = true;
        Game.LoseRound(s);
        s.gm.showRewardAd();
        Assert.True(s.cat.playing);
        Assert.Equal(1, s.saveLoad.reviveCount);
    }

    [Fact]
    public void TheResultCountsTheRoundAndEveryFifthOffersTheCoinBonus()
    {
        var s = Game.Start();
        Game.LoseRound(s);
        // Escape on the continue offer declines it and opens the result. playCount 1 is not a
        // multiple of five, so there is no coin bonus.
        Game.Press(KeyCode.Escape);
        Assert.True(s.gm.resultPanel.activeSelf);
        Assert.Equal("0", s.gm.resultScoreText.text);
        Assert.Equal(1, s.saveLoad.playCount);
        Assert.False(s.gm.coinBonusBtn.activeSelf);

        // InitScene counts a new attendance day too, not only a restart, once lastPlayDate is
        // before today: 1 becomes 2, and the score resets to 0.
        s.saveLoad.lastPlayDate = DateTime.Now.Date.AddDays(-1);
        s.gm.InitScene();
        Assert.True(s.gm.mainPanel.activeSelf);
        Assert.False(s.gm.resultPanel.activeSelf);
        Assert.Equal(2, s.saveLoad.attendanceCount);
        Assert.Equal(0, s.cat.score);

        // 4 plus this round gives 5, the fifth round, so the result offers the bonus.
        s.saveLoad.playCount = 4;
        Game.LoseRound(s);
        Game.Press(KeyCode.Escape);
        Assert.True(s.gm.coinBonusBtn.activeSelf);
    }

    [Fact]
    public void TheCoinBonusAdGrantsAHundredToFiveHundredCoins()
    {
        var s = Game.Start();
        // With the bonus button up, showRewardAd grants coins instead of reviving. The grant is a
        // multiple of 100 from 100 to 500 added to 0 coins, shown as "+N" and saved under "coin".
        s.saveLoad.playCount = 4;
        Game.LoseRound(s);
        Game.Press(KeyCode.Escape);
        s.gm.showRewardAd();
        Assert.False(s.gm.coinBonusBtn.activeSelf);
        Assert.Contains(s.saveLoad.coin, new[] { 100, 200, 300, 400, 500 });
        Assert.Equal("+" + s.saveLoad.coin, s.gm.addCoinText.text);
        Assert.Equal(s.saveLoad.coin, PlayerPrefs.GetInt("coin", 0));
    }
}

public class PauseAndBackTests
{
    [Fact]
    public void PauseFreezesTimeAndTapsAndRefocusKeepsIt()
    {
        var s = Game.Start();
        s.gm.PlayGame();
        // After 12 frames of play, the pause sets timeScale to 0. The tap and the 60 frames after
        // it leave the cat's height as it was, and regaining focus keeps the game paused.
        Game.Wait(0.2);
        s.gm.showPausePanel();
        float y = s.cat.transform.position.y;
        Game.Press(KeyCode.Mouse0);
        Game.Wait(1);
        EngineLoop.Broadcast("OnApplicationFocus", true);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(y, s.cat.transform.position.y);
        // Once resumed, 6 frames are enough for the cat to move again.
        s.gm.hidePausePanel();
        Game.Wait(0.1);
        Assert.NotEqual(y, s.cat.transform.position.y);
    }

    [Fact]
    public void MainFromPauseEndsTheRoundWithoutAGameOver()
    {
        var s = Game.Start();
        s.gm.PlayGame();
        s.gm.showPausePanel();
        // InitScene straight from pause leaves the round: 150 frames later no continue offer has
        // come, timeScale is 1 and playCount is still 0.
        s.gm.InitScene();
        Game.Wait(2.5);
        Assert.True(s.gm.mainPanel.activeSelf);
        Assert.False(s.gm.playPanel.activeSelf || s.gm.pausePanel.activeSelf || s.gm.continuePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, s.saveLoad.playCount);
    }

    [Fact]
    public void BackClosesTheTopmostLayerAndQuitsOnlyFromTheBareMain()
    {
        var s = Game.Start();
        // Application.quitting is static, so the handler is taken off in finally to keep it out of
        // later tests.
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        try
        {
            s.gm.showSelectPanel();
            // Cat 5 is locked on a fresh save, so this opens its condition panel.
            s.gm.selectPlayer(5);
            // Each Escape closes only the topmost layer. It closes the condition panel, then the
            // select panel. In play it opens the pause panel, and the next Escape closes it again
            // without quitting.
            Game.Press(KeyCode.Escape);
            Assert.False(s.gm.playConditionPanel.activeSelf);
            Assert.True(s.gm.selectPanel.activeSelf);
            Game.Press(KeyCode.Escape);
            Assert.False(s.gm.selectPanel.activeSelf);
            s.gm.PlayGame();
            Game.Press(KeyCode.Escape);
            Assert.True(s.gm.pausePanel.activeSelf);
            Game.Press(KeyCode.Escape);
            Assert.False(s.gm.pausePanel.activeSelf);
            Assert.False(quit);
            s.gm.showPausePanel();
            // Back on the bare main panel after leaving from pause, Escape quits.
            s.gm.InitScene();
            Game.Press(KeyCode.Escape);
            Assert.True(quit);
        }
        finally
        {
            Application.quitting -= onQuit;
        }
    }
}

public class MenuTests
{
    [Fact]
    public void MusicAndSoundSettingsApplyAndAreSaved()
    {
        // The second start reads the same folder, so music and sound come back off as the first
        // start saved them.
        var folder = Game.Folder();
        var s = Game.Start(folder);
        s.gm.musicOnEvent(false);
        s.gm.soundOnEvent(false);
        Assert.False(s.gm.BGMSound.isPlaying);
        Assert.True(s.gm.musicOff.activeSelf);
        s = Game.Start(folder);
        Assert.False(s.gm.BGMSound.isPlaying);
        Assert.True(s.gm.musicOff.activeSelf);
        Assert.True(s.gm.soundOff.activeSelf);
        Assert.False(s.gm.soundOn.activeSelf);
    }

    [Fact]
    public void TheUnpaidStoreLeavesTheAdsOn()
    {
        // With payments off, both the purchase and the restore leave removeAd false, the removal
        // button showing and the banner up.
        Store.PayForTests(false);
        var s = Game.Start();
        s.gm.SetAdRemove();
        s.gm.RestoreEvent();
        Assert.False(s.saveLoad.removeAd);
        Assert.True(s.gm.adremove.activeSelf);
        Assert.True(s.ads.bannerView.shown);
    }

    [Fact]
    public void APaidRemovalHidesTheAdsAndRestoreBringsItBack()
    {
        // The finally turns payments off again so later tests start unpaid.
        Store.PayForTests(true);
        try
        {
            var s = Game.Start();
            s.gm.SetAdRemove();
            Assert.Equal(1, PlayerPrefs.GetInt("removeAd", 0));
            Assert.False(s.ads.bannerView.shown);
            Assert.True(s.gm.adremoved.activeSelf);
            Assert.False(s.gm.adremove.activeSelf);
            // This start gets a new empty folder, so removeAd can only come back through
            // RestoreEvent.
            s = Game.Start();
            s.gm.RestoreEvent();
            Assert.True(s.saveLoad.removeAd);
            Assert.True(s.gm.adremoved.activeSelf);
        }
        finally
        {
            Store.PayForTests(false);
        }
    }

    [Fact]
    public void RankingReportsTheBestScore()
    {
        var s = Game.Start();
        // The saved best, 7, is reported to "Score" and replaces whatever earlier tests left in
        // the shared stub.
        s.saveLoad.bestscore = 7;
        s.gm.RankingEvent();
        Assert.Equal(7, NPBinding.GameServices.scores["Score"]);
    }

    [Fact]
    public void ShareSendsTheScoreAndTheLastScreenshot()
    {
        var s = Game.Floating();
        // One off-centre pass gives score 1. Crash ends the run, and one frame later the capture
        // exists. Its 720x1280 size keeps the 1080x1920 screen's proportions.
        Game.Gaps(s, 1f);
        Game.Wait(3);
        s.cat.Crash();
        EngineLoop.Frame();
        s.gm.ShareScreenShotUsingShareSheet();
        var sheet = NPBinding.Sharing.lastShown;
        Assert.Equal("#CATBAKERY \nMY SCORE 1", sheet.Text);
        Assert.Same(s.gm.captureTexture, sheet.Image);
        Assert.Equal(1280, sheet.Image.height);
    }
}

public class CollectionTests
{
    [Fact]
    public void ALockedCatShowsItsConditionAndAnOpenCatIsChosen()
    {
        var s = Game.Start();
        s.gm.showSelectPanel();
        // Child i of catContents is cat i's entry. Child 3 of cat 1's entry is on because cat 1 is
        // locked, and child 1 marks the current cat, cat 0 on a fresh save.
        Assert.True(s.gm.catContents.GetChild(1).GetChild(3).gameObject.activeSelf);
        Assert.True(s.gm.catContents.GetChild(0).GetChild(1).gameObject.activeSelf);
        s.gm.selectPlayer(1);
        Assert.True(s.gm.playConditionPanel.activeSelf);
        // Cat 1 needs 10 rounds, and the sub text shows the rounds played so far, 0.
        Assert.Equal("Play\n10 rounds", s.gm.playerMainText.text);
        Assert.Equal("0 times", s.gm.playerSubText.text);

        // Once cat 2 is opened, selecting it saves it as currentPlayer, shows its idle sprite and
        // moves the mark from cat 0 to cat 2.
        s.saveLoad.player_opened[2] = true;
        s.gm.selectPlayer(2);
        Assert.Equal(2, s.saveLoad.currentPlayer);
        Assert.Same(s.cat.playerIdleSpArray[2], s.cat.playerRenderer.sprite);
        Assert.True(s.gm.catContents.GetChild(2).GetChild(1).gameObject.activeSelf);
        Assert.False(s.gm.catContents.GetChild(0).GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void TheShopSaysNoMoneyThenSellsForAThousandAndWearsWhatIsOwned()
    {
        var s = Game.Start();
        s.gm.showSelectPanel();
        s.gm.showAccGroup();
        Assert.False(s.gm.catGroup.activeSelf);
        // A fresh save has 0 coins, so accessory 3 gives the no-money popup. After CoinUp(1000)
        // the same call asks to buy, and buying leaves exactly 0, so the price is 1000.
        s.gm.selectAcc(3);
        Assert.True(s.gm.nomoneyPopupPanel.activeSelf);
        s.gm.hideNomoney();

        s.gm.CoinUp(1000);
        s.gm.selectAcc(3);
        Assert.True(s.gm.purchasePopupPanel.activeSelf);
        s.gm.purchaseYes();
        Assert.False(s.gm.purchasePopupPanel.activeSelf);
        Assert.Equal(0, s.saveLoad.coin);
        Assert.Equal("0", s.gm.coinNumText.text);
        Assert.True(s.saveLoad.acc_opened[3]);
        Assert.True(s.cat.accObjs[3].activeSelf);
        Assert.False(s.cat.accObjs[0].activeSelf);
        // Buying puts the accessory on at once, takes accessory 0 off and turns off child 2 of its
        // shop entry.
        Assert.False(s.gm.accContents.GetChild(3).GetChild(2).gameObject.activeSelf);

        // An owned accessory is put on when selected, with no purchase popup.
        s.gm.selectAcc(0);
        Assert.Equal(0, s.saveLoad.currentAcc);
        Assert.True(s.cat.accObjs[0].activeSelf);
    }

    [Fact]
    public void UnlocksAreReportedAndTheirPopupsScaleInOneAtATime()
    {
        var s = Game.Start();
        // playCount 9 becomes 10 at this result, which opens cat 1. The saved best of 30 opens cat
        // 9 even though this round scored 0.
        s.saveLoad.playCount = 9;
        s.saveLoad.bestscore = 30;
        Game.LoseRound(s);
        Game.Press(KeyCode.Escape);
        Assert.True(s.saveLoad.player_opened[1] && s.saveLoad.player_opened[9]);
        Assert.Equal(100, NPBinding.GameServices.achievements["CatBakery_Played10"]);
        Assert.Equal(100, NPBinding.GameServices.achievements["CatBakery_Score30"]);
        Assert.True(s.gm.achievePanel.activeSelf);
        Assert.Same(s.cat.playerIdleSpArray[1], s.gm.playerUnlockImg.sprite);
        // The popup starts at scale 0, reaches about 0.5 after 15 frames and is at 1 after 33.
        Assert.Equal(0f, s.gm.achievePanel.transform.localScale.x);
        Game.Wait(0.25);
        Assert.InRange(s.gm.achievePanel.transform.localScale.x, 0.4f, 0.6f);
        Game.Wait(0.3);
        Assert.Equal(1f, s.gm.achievePanel.transform.localScale.x);

        // Closing the first popup shows the next unlock, cat 9; closing that one hides the panel.
        s.gm.hideAchievePanel();
        Assert.Same(s.cat.playerIdleSpArray[9], s.gm.playerUnlockImg.sprite);
        s.gm.hideAchievePanel();
        Assert.False(s.gm.achievePanel.activeSelf);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        var folder = Game.Folder();
        var s = Game.Start(folder);
        // The coins and cats set here are read back by the restart on the same folder. That
        // restart is on the same day, so attendance stays 1.
        s.gm.CoinUp(50);
        s.gm.showSelectPanel();
        s.saveLoad.player_opened[3] = true;
        s.gm.selectPlayer(3);
        s.gm.hideSelectPanel();
        s = Game.Start(folder);
        Assert.Equal(50, s.saveLoad.coin);
        Assert.Equal("50", s.gm.coinNumText.text);
        Assert.True(s.saveLoad.player_opened[3]);
        Assert.Same(s.cat.playerIdleSpArray[3], s.cat.playerRenderer.sprite);
        Assert.Equal(1, s.saveLoad.attendanceCount);
    }

    [Fact]
    public void ThePurrfectLabelFadesTurnsItselfOffAndShowsAgain()
    {
        var s = Game.Start();
        var label = s.purrfect;
        var text = label.GetComponent<Text>();
        // SetScore(3) sets the text. Once enabled, the text and outline alphas fade together to
        // about 0.5 after 30 frames, and the label turns itself off within 66 frames.
        label.SetScore(3);
        label.gameObject.SetActive(true);
        Game.Wait(0.5);
        Assert.InRange(text.color.a, 0.45f, 0.55f);
        Assert.Equal(text.color.a, label.GetComponent<Outline>().effectColor.a);
        Game.Wait(0.6);
        Assert.False(label.gameObject.activeSelf);
        // Enabling it again brings the alpha back near full on the next frame, with the text set
        // earlier.
        label.gameObject.SetActive(true);
        EngineLoop.Frame();
        Assert.True(text.color.a > 0.9f);
        Assert.Equal("+3 PURRFECT", text.text);
    }
}
