/*
 * Checks the home screen: what it reads from saved data, its buttons, the launch counting behind
 * the pop-ups, and the calls that start a match and show an ad. Pop-up state lives in static
 * members of CustomPopUpsManager, whose loaded flag the start helper clears, so each test counts
 * from its own saved Launch value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SkillzSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    [Fact]
    public void H1_OpenReadsSavedSettingsStartsAdsAndPulsesPlay()
    {
        Start("Score=1234;Sound=0");
        // Half a second lets the home screen read Score and Sound, preload an interstitial and
        // scale the Play button above 1.09 as it pulses.
        Run("wait 0.5");
        HomeManager home = Object.FindObjectOfType(typeof(HomeManager)) as HomeManager;
        Assert.Equal("1234", home.txtHighScore.text);
        Assert.False(home.imgEffectOn.enabled);
        Assert.True(home.imgEffectOff.enabled);
        Assert.True(AppLovin.HasPreloadedInterstitial());
        Assert.True(Named("ApplovinManager").keep);
        Assert.True(Logged("com.solitaireblitz.skillz.UnityPlayerActivity.create("));
        Assert.True(home.btnPlay.transform.localScale.x > 1.09f);
    }

    [Fact]
    public void H2_SoundToggleSavesAndSwapsIconsWithoutMusic()
    {
        Start("Sound=0");
        Run("click btnSound");
        HomeManager home = Object.FindObjectOfType(typeof(HomeManager)) as HomeManager;
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.True(home.imgEffectOn.enabled);
        Assert.False(home.imgEffectOff.enabled);
        Assert.False(Logged("Music plays"));
    }

    [Fact]
    public void H3_RateUsOpensTheReviewAddress()
    {
        Start();
        Run("click btnRateUs");
        Assert.True(Logged("Open URL: itms://itunes.apple.com/app/apple-store/id1212273537?action=write-review"));
        Assert.True(Logged("Sound: click"));
    }

    [Fact]
    public void H4_InvitePlaysTheClickOnly()
    {
        Start();
        // The short wait lets start-up logging finish, so only the lines from the click are
        // compared.
        Run("wait 0.2");
        int before = Engine.log.Count;
        Run("click btnInvite");
        Assert.Equal(new[] { "Sound: click" }, Engine.log.Skip(before));
    }

    [Fact]
    public void H5_FourthLaunchShowsThePopUpAndItsButtonsWork()
    {
        // A saved Launch=3 makes this start the fourth. PopUp1 shows, the count resets to 0 and
        // the next turn goes to index 1. Later sets the count to −1, and Close hides the pop-up
        // after 0.3 seconds and saves PopUp1=1.
        Start("Launch=3");
        Run("wait 0.2");
        Assert.True(Named("PopUp1").activeSelf);
        Assert.Equal(0, CustomPopUpsManager.LaunchCount);
        Assert.Equal(1, CustomPopUpsManager.NextPopUpIndex);
        Run("click btnOpen1", "click btnLater1");
        Assert.True(Logged("Open URL: https://example.com/popup1"));
        Assert.Equal(-1, CustomPopUpsManager.LaunchCount);
        Run("click btnClose1", "wait 0.3");
        Assert.False(Named("PopUp1").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("PopUp1"));
    }

    [Fact]
    public void H5_ResumeCountsALaunchAndPopUpsAlternate()
    {
        Start("Launch=2;PopUp1=1");
        // The start and one resume bring the count to 0, but PopUp1 is saved as seen and stays
        // hidden. Four more resumes show PopUp2 with the index still at 1; after it closes, four
        // more resumes leave the index at 1000.
        Run("wait 0.2", "pause false");
        Assert.False(Named("PopUp1").activeSelf);
        Assert.Equal(0, CustomPopUpsManager.LaunchCount);
        Assert.Equal(1, CustomPopUpsManager.NextPopUpIndex);
        Run("pause false", "pause false", "pause false", "pause false");
        Assert.True(Named("PopUp2").activeSelf);
        Assert.Equal(1, CustomPopUpsManager.NextPopUpIndex);
        Run("click btnClose2", "pause false", "pause false", "pause false", "pause false");
        Assert.Equal(1000, CustomPopUpsManager.NextPopUpIndex);
    }

    [Fact]
    public void H5_ASinglePopUpKeepsItsTurn()
    {
        Start("Launch=3");
        // The private popups list is read by reflection and its second entry is removed before the
        // wait, so with only one pop-up the index stays at 0.
        var popups = (List<TryPopUp>)typeof(CustomPopUpsManager)
            .GetField("popups", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CustomPopUpsManager.Instance);
        popups.RemoveAt(1);
        Run("wait 0.2");
        Assert.True(Named("PopUp1").activeSelf);
        Assert.Equal(0, CustomPopUpsManager.NextPopUpIndex);
    }

    [Fact]
    public void H6_PlayLaunchesAMatchWithDefaultRules()
    {
        Start();
        Run("click btnPlay");
        Assert.Equal("GameScene", Engine.activeScene);
        Assert.True(SkillzCrossPlatform.IsMatchInProgress());
        Assert.Equal(5, GameManager.TimeSession);
        Assert.True(GameManager.RandomThemeEnabled);
        Assert.False(GameManager.ForceAce);
        // A match that is not a cash match logs no proGameStarted line.
        Assert.False(Logged("proGameStarted"));
    }

    [Fact]
    public void H6_CashMatchKeepsOnePlayerIdAndReportsTheFirstProGameOnce()
    {
        Start();
        // Two cash matches keep the PlayerID saved by the first; proGameStarted is logged each
        // time, but firstProGame only once.
        new MySkillzDelegateStandard().OnMatchWillBegin(new Match { IsCash = true });
        int id = PlayerPrefs.GetInt("PlayerID");
        new MySkillzDelegateStandard().OnMatchWillBegin(new Match { IsCash = true });
        Assert.Equal(id, PlayerPrefs.GetInt("PlayerID"));
        Assert.Equal(2, Engine.log.Count(l => l.Contains("proGameStarted(" + id + ")")));
        Assert.Equal(1, Engine.log.Count(l => l.Contains("firstProGame(" + id + ")")));
    }

    [Fact]
    public void H7_InterstitialShowsThePreloadedAd()
    {
        Start();
        ApplovinManager.Create().ShowInterstitial();
        Assert.True(Logged("AppLovin: interstitial shows"));
        // Showing the interstitial uses up the preloaded one.
        Assert.False(AppLovin.HasPreloadedInterstitial());
    }
}
