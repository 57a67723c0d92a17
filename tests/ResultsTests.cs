/*
 * Ends a match with a set score and follows the results screen through its timed stages, the saved
 * best score and the final report that returns to the home screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultsTests : GameTest
{
    /// <summary>
    /// The score is written straight into the running match before End. savedBest is appended to
    /// the saved data, so it must be empty or start with ';'.
    /// </summary>
    GameOverManager EndWithScore(int score, string savedBest)
    {
        Start("FirstPlaying=0" + savedBest);
        Run("click btnPlay", "wait 8");
        GameManager.GetInstance.iScore = score;
        Run("click btnPause", "click btnEnd", "wait 0.15");
        return GameOverManager.instance;
    }

    [Fact]
    public void R1_ResultsShowInTurnAndANewBestIsSaved()
    {
        GameOverManager results = EndWithScore(1234, string.Empty);
        int total = 1234 + GameOverManager.timebonus;
        // The total is the score plus the time bonus. At first only the total text shows; after
        // 0.2 seconds the score text appears and the total text hides.
        Assert.True(GameOverManager.timebonus > 280);
        Assert.Equal(total.ToString(), results.txtTotalScore.text);
        Assert.False(results.txtScore.enabled);
        Run("wait 0.2");
        Assert.True(results.txtScore.enabled);
        Assert.False(results.txtTotalScore.enabled);
        Run("wait 2");
        Assert.True(results.txtHighScore.enabled && results.imgNew.enabled && results.coins.activeSelf);
        Assert.Equal(total.ToString(), results.txtHighScore.text);
        Assert.Equal(total, PlayerPrefs.GetInt("Score"));
        Assert.True(Logged("Sound: game_over"));
        // Digit sprite names lose their prefix, so a total of 1534 would read ' 1 comma 5 3 4'.
        string digits = string.Concat(results.finalScoreContainer.children.Select(t => t.GetComponent<UnityEngine.UI.Image>().sprite.name.Replace("digit_", " ")));
        Assert.Equal(" 1 comma " + string.Join(" ", total.ToString().Skip(1)), digits);
    }

    [Fact]
    public void R1_ALowerTotalKeepsTheSavedBest()
    {
        GameOverManager results = EndWithScore(0, ";Score=99999");
        Run("wait 2");
        Assert.Equal("99999", results.txtHighScore.text);
        Assert.False(results.imgNew.enabled);
        Assert.Equal(99999, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void R2_SubmitReportsTheTotalAndReturnsHome()
    {
        GameOverManager results = EndWithScore(500, string.Empty);
        Run("click btnSubmit");
        Assert.True(Logged("Skillz: final score " + GameOverManager.totalscore));
        Assert.False(SkillzCrossPlatform.IsMatchInProgress());
        Assert.Equal(-2, CustomPopUpsManager.LaunchCount);
        Assert.Equal("MainScene", Engine.activeScene);
    }

    [Fact]
    public void R2_WithoutSubmitTheScoreGoesAfterNineSeconds()
    {
        EndWithScore(500, string.Empty);
        // After 8.5 seconds on top of the 0.15 from EndWithScore the scene has not changed; half a
        // second more, past nine seconds, the score is sent and the home scene opens.
        Run("wait 8.5");
        Assert.Equal("GameOverScene", Engine.activeScene);
        Run("wait 0.5");
        Assert.True(Logged("Skillz: final score"));
        Assert.Equal("MainScene", Engine.activeScene);
    }
}
