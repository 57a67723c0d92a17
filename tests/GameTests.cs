/*
 * Plays whole matches through the shared helpers and checks the screen, the saved settings and the
 * engine log afterwards. Match skips the tutorial, presses Play and waits eight seconds, so the
 * deal is done and the clock runs. Passing true for the test deal lays the cards in creation order
 * instead of by seed. Commands run in order and waits advance engine time, so each assertion sees
 * the effect of every earlier command.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// Returns the first Text whose text equals the string exactly, or null if none does; the cast
    /// to object tests for a real reference instead of the engine's overloaded comparison.
    /// </summary>
    static Text Notice(string text)
    {
        return Engine.SceneObjects().Select(go => go.GetComponent<Text>()).FirstOrDefault(t => (object)t != null && t.text == text);
    }

    [Fact]
    public void G1_FirstGameOpensTheTutorialWhosePagesTurn()
    {
        Start();
        Run("click btnPlay");
        Tutorial tutorial = Object.FindObjectOfType(typeof(Tutorial)) as Tutorial;
        Assert.Equal("5", tutorial.timeLimit.text);
        Assert.Equal("4:59", tutorial.timeLimitClock.text);
        // Next and a 100-pixel leftward swipe reach page 2; after Prev, the 5-pixel move must not
        // turn a page, so the index stays at 1.
        Run("click Next", "down 700 900", "move 600 900", "up");
        Assert.Equal(2, tutorial.currentIndex);
        Assert.True(tutorial.child[2].activeSelf);
        Run("click Prev", "down 600 900", "move 605 900", "up");
        Assert.Equal(1, tutorial.currentIndex);
        Run("click Play", "wait 8");
        Assert.False(Named("Panel_Tutorial").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("FirstPlaying"));
        Assert.Equal(52, Cards.Count);
        Run("click btnTutorial");
        Assert.True(Named("Panel_Tutorial").activeSelf);
        Assert.NotNull(Object.FindObjectOfType(typeof(Tutorial)));
    }

    [Fact]
    public void G2_SeededDealWithForcedAceIsDealtTheSameTwice()
    {
        // Two starts with the same seed and rules each write their tableau out as a string, so any
        // change in the shuffle between starts makes the strings differ.
        string[] deals = new string[2];
        for (int run = 0; run < 2; run++)
        {
            GameManager gm = Match("Time=3;ForceAce=true", false, "11");
            // Column i holds i+1 cards and only index i is face up; 52 less these 28 leaves the 24
            // cards on the stock.
            for (int i = 0; i < 7; i++)
            {
                var column = Board.pileTableau.GetList(i);
                Assert.Equal(i + 1, column.Count);
                Assert.All(column, c => Assert.Equal(c == column[i], c.bFaceup));
                Assert.All(column, c => Assert.Equal(Board.pileTableau.GetMyPos(c), c.transform.position));
            }
            Assert.Equal(24, Cards.Count(c => c.eWhere == Where.STOCK));
            Assert.Contains(Enumerable.Range(0, 7), i => Board.pileTableau.GetList(i).Last().eValue == Value.ACE);
            Assert.All(Cards, c => Assert.Equal(c.imgUp.sprite.name, "game_card_" + Card.GetSuitName(c.eSuit) + "_" + ((int)c.eValue + 1)));
            Assert.Equal(52, Cards.Select(c => c.imgUp.sprite.name).Distinct().Count());
            Assert.True(gm.iTime < 180 && gm.bGameActive);
            deals[run] = string.Join(" ", Enumerable.Range(0, 7).SelectMany(i => Board.pileTableau.GetList(i)));
        }
        Assert.Equal(deals[0], deals[1]);
    }

    [Fact]
    public void G3_TapOnTheStockDrawsThreeFaceUp()
    {
        Match();
        // A press at (990, 1650) hits the stock. Ordered by tag, the three drawn cards fan 40
        // apart from x 690, and 24 less 3 leaves 21 on the stock.
        Run("down 990 1650", "up", "wait 2");
        Card[] waste = Cards.Where(c => c.eWhere == Where.WASTE).OrderBy(c => c.iTag).ToArray();
        Assert.Equal(3, waste.Length);
        Assert.All(waste, c => Assert.True(c.bFaceup));
        Assert.Equal(new[] { 690f, 730f, 770f }, waste.Select(c => c.transform.position.x));
        Assert.Equal(21, Cards.Count(c => c.eWhere == Where.STOCK));
    }

    [Fact]
    public void G4_DragToAFoundationScoresAndAMisfitGoesBack()
    {
        // The test deal leaves the diamond ace free. Midway through the drag it glows at scale
        // 1.05, and releasing it near the first foundation scores 60.
        GameManager gm = Match("", true);
        Card ace = Find(Suit.Diamond, Value.ACE);
        Down(ace);
        Run("move 300 1000");
        Assert.True(ace.imgGlow.enabled);
        Assert.Equal(1.05f, ace.transform.localScale.x);
        Run("move 90 1730", "up", "wait 2");
        Assert.Equal(Where.FOUNDATION, ace.eWhere);
        Assert.Equal(Board.trFoundation[0].position, ace.transform.position);
        Assert.Equal(60, gm.iScore);
        Assert.Equal("60", gm.txtScore.text);
        Card two = Find(Suit.Club, Value.TWO);
        Vector3 home = two.transform.position;
        // The club two fits nothing near (840, 1300), so it returns home and scores nothing.
        Drag(two, 840, 1300);
        Assert.Equal(Where.TABLEAU, two.eWhere);
        Assert.Equal(home, two.transform.position);
        Assert.False(two.imgGlow.enabled);
        Assert.Equal(60, gm.iScore);
    }

    [Fact]
    public void G5_TapSendsAFittingCardToAFoundationAndShakesAMisfit()
    {
        Match("", true);
        Card ace = Find(Suit.Club, Value.ACE);
        Tap(ace);
        Assert.Equal(Where.FOUNDATION, ace.eWhere);
        Card two = Find(Suit.Spade, Value.TWO);
        Tap(two);
        Assert.Equal(Where.TABLEAU, two.eWhere);
        // A misfit logs the fail sound, and Card.iCanTouch must read zero once the shake ends.
        Assert.True(Logged("Sound: fail"));
        Assert.Equal(0, Card.iCanTouch);
    }

    [Fact]
    public void G6_UndoReversesTheLastMoveOnly()
    {
        GameManager gm = Match("", true);
        Card ace = Find(Suit.Diamond, Value.ACE);
        Vector3 home = ace.transform.position;
        Tap(ace);
        Assert.True(gm.btnUndo.enabled);
        Run("click btnUndo");
        // Right after the click no undo is in progress. The two-second wait lets the ace return,
        // and a second undo with nothing left changes nothing.
        Assert.False(Board.bUndoActive);
        Run("wait 2");
        Assert.Equal(Where.TABLEAU, ace.eWhere);
        Assert.Equal(home, ace.transform.position);
        Assert.Equal(0, gm.iScore);
        Assert.False(gm.btnUndo.enabled);
        Assert.False(gm.btnUndo.GetComponent<Image>().enabled);
        Run("click btnUndo", "wait 1");
        Assert.Equal(Where.TABLEAU, ace.eWhere);
    }

    [Fact]
    public void G7_ThreeFreePassesThenEachCostsForty()
    {
        GameManager gm = Match("", true);
        // In the test deal only the spade ace stays on the stock, so each draw moves it to the
        // waste and imgStock turns it back. The labels read 2 and then 1 after the first two
        // passes, so those were free. Four passes leave 60 − 40 = 20, so only the fourth pass cost
        // 40.
        Tap(Find(Suit.Diamond, Value.ACE));
        string[] labels = { "2 FREE PASSES", "1 FREE PASS", "40 POINTS", "40 POINTS" };
        foreach (string label in labels)
        {
            Run("down 990 1650", "up", "wait 1", "click imgStock", "wait 2");
            Assert.Equal(label, gm.txtFreePasses.text + " " + gm.txtPasses.text);
            Assert.Equal(Where.STOCK, Find(Suit.Spade, Value.ACE).eWhere);
        }
        Assert.Equal(60 - 40, gm.iScore);
        Card ace = Find(Suit.Spade, Value.ACE);
        Run("down 990 1650", "up", "click imgStock", "wait 2");
        Assert.Equal(Where.STOCK, ace.eWhere);
        Assert.Equal(Board.trStock.position, ace.transform.position);
    }

    [Fact]
    public void G8_PauseMenuStopsTheClockAndEndLosesTheGame()
    {
        GameManager gm = Match();
        // Pause freezes iTime for three seconds; Continue restarts it, and End moves to the
        // results scene with isGameOver set.
        Run("click btnPause");
        int time = gm.iTime;
        Run("wait 3");
        Assert.True(Named("Panel_End").activeSelf);
        Assert.Equal(time, gm.iTime);
        Run("click btnContinue", "wait 2");
        Assert.False(Named("Panel_End").activeSelf);
        Assert.True(gm.iTime < time);
        Run("click btnPause", "click btnEnd", "wait 1");
        Assert.Equal("GameOverScene", Engine.activeScene);
        Assert.True(GameOverManager.isGameOver);
    }

    [Fact]
    public void G9_LeavingTheAppPausesAndReleasesADrag()
    {
        GameManager gm = Match("", true);
        Card two = Find(Suit.Heart, Value.TWO);
        Vector3 home = two.transform.position;
        Down(two);
        // The app pauses mid-drag, before the release. The heart two goes home, the heart ace
        // stays in the tableau and the touch counter is zero.
        Run("move 600 600", "pause true", "up", "wait 1");
        Assert.True(Named("Panel_Pause").activeSelf);
        Assert.Equal(home, two.transform.position);
        Assert.Equal(Where.TABLEAU, Find(Suit.Heart, Value.ACE).eWhere);
        Assert.Equal(0, Card.iCanTouch);
        // Losing focus right after Resume reopens the pause panel, so a second Resume is needed.
        Run("click btnResume", "focus false");
        Assert.True(Named("Panel_Pause").activeSelf);
        Run("click btnResume");
        Assert.False(Named("Panel_Pause").activeSelf);
        Assert.False(gm.bPause);
    }

    [Fact]
    public void G10_SoundToggleInGameStopsAndStartsMusic()
    {
        GameManager gm = Match();
        Run("click btnSound");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.True(gm.imgEffectOff.enabled);
        Assert.Equal("Music stops", Engine.log.Last(l => l.StartsWith("Music")));
        Run("click btnSound");
        Assert.Equal("Music plays", Engine.log.Last(l => l.StartsWith("Music")));
        Assert.True(gm.imgEffectOn.enabled);
    }

    [Fact]
    public void G11_ClockCountsDownWithNoticesAndEndsTheGame()
    {
        // Time=1 draws the clock in red. Waiting 10 and then time − 41 seconds leaves 31. One more
        // second brings the 30-second notice, 20 more bring the 10-second notice at :10, and 10.5
        // more run past zero to TIME IS UP.
        GameManager gm = Match("Time=1");
        Assert.Equal(Color.red, gm.txtTime.color);
        Assert.True(gm.imgTimeRed.enabled);
        int time = gm.iTime;
        Run("wait 10");
        Assert.Equal(time - 10, gm.iTime);
        Run("wait " + (time - 41));
        Assert.Null(Notice("30 SECONDS LEFT"));
        Run("wait 1");
        Assert.NotNull(Notice("30 SECONDS LEFT"));
        Run("wait 20");
        Assert.NotNull(Notice("10 SECONDS LEFT"));
        Assert.Equal(":10", gm.txtTime.text);
        Run("wait 10.5");
        Assert.NotNull(Notice("TIME IS UP!"));
        Run("wait 4");
        Assert.Equal("GameOverScene", Engine.activeScene);
        Assert.True(GameOverManager.isGameOver);
    }

    [Fact]
    public void G11_AnHourInTheSceneEndsTheGame()
    {
        Match();
        // The match is paused, so the clock does not end it. With the eight seconds of Match, 3585
        // makes 3593 seconds in the scene, and ten more pass 3600.
        Run("click btnPause", "wait 3585");
        Assert.Equal("GameScene", Engine.activeScene);
        Run("wait 10");
        Assert.Equal("GameOverScene", Engine.activeScene);
    }

    [Fact]
    public void G12_WinFinishesByItselfAndOpensTheResults()
    {
        GameManager gm = Match("", true);
        // Drawing and then tapping the lone stock card sets bGameSuccess; twelve seconds let the
        // remaining cards move to the foundations by themselves.
        Run("down 990 1650", "up", "wait 1");
        Tap(Find(Suit.Spade, Value.ACE));
        Assert.True(gm.bGameSuccess);
        Run("wait 12");
        Assert.All(Cards, c => Assert.Equal(Where.FOUNDATION, c.eWhere));
        Assert.True(Named("Panel_Congrats").activeSelf);
        Run("wait 3");
        CanvasGroup group = Named("congratsCanvas").GetComponent<CanvasGroup>();
        Assert.True(group.gameObject.activeSelf && group.alpha > 0.99f);
        Assert.True(Named("txtCongrats").activeSelf);
        int score = gm.iScore;
        // A full suit scores 60, 50, 40 and 30, then 20 for each of nine ranks, 360 in all; the
        // total here is 100 + 1080 + 300 + 1000 = 2480.
        Assert.Equal(100 + 3 * (60 + 50 + 40 + 30 + 9 * 20) + (50 + 40 + 30 + 9 * 20) + 1000, score);
        Run("click btnAddBonus", "wait 1");
        Assert.Equal("GameOverScene", Engine.activeScene);
        // A win reaches the results scene with isGameOver false and the same score.
        Assert.False(GameOverManager.isGameOver);
        Assert.Equal(score, GameOverManager.score);
    }

    [Fact]
    public void G13_HelpOpensTheBombOrTheDoubleHelp()
    {
        Match();
        Run("click btnHelpBomb");
        Assert.True(Named("Panel_Info").activeSelf);
        Assert.True(Named("popupBomb").activeSelf);
        Assert.False(Named("popup2x").activeSelf);
        Run("click btnInfoClose", "click btnHelp2x");
        Assert.False(Named("popupBomb").activeSelf);
        Assert.True(Named("popup2x").activeSelf);
    }

    [Fact]
    public void G14_ScreenShapesMoveTheBoard()
    {
        // Only the height changes, first 1500 and then 2340, and the board and bottom bar take a
        // different asserted position for each.
        Start("FirstPlaying=0", "", "3", 1080, 1500);
        Run("click btnPlay");
        Assert.Equal(1672, Board.trFoundation[0].position.y);
        Assert.Equal(1672, Board.trStock.position.y);
        Assert.Equal(1464, Board.trTableau[6].position.y);
        Assert.Equal(40, Named("BottomBar").transform.localPosition.y);
        Start("FirstPlaying=0", "", "3", 1080, 2340);
        Run("click btnPlay");
        Assert.Equal(1650, Board.trFoundation[0].position.y);
        Assert.Equal(new Vector3(540, 100, 0), Named("BottomBar").transform.localPosition);
    }

    [Fact]
    public void G15_EscapeQuitsAndSaves()
    {
        Start();
        Run("click btnSound", "key Escape");
        // The second start writes no saved data and reads the file the first start left. Sound
        // reads 0 despite a default of 1, which shows the toggle was saved on quit.
        Assert.True(Engine.quit);
        Start();
        Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
    }

    [Fact]
    public void G16_TestDealIsInCreationOrder()
    {
        Match("", true);
        Suit[] suits = { Suit.Diamond, Suit.Club, Suit.Heart, Suit.Spade };
        for (int i = 0; i < 4; i++)
        {
            var column = Board.pileTableau.GetList(i);
            // Creation order fills the first four columns by suit, from king down and face up. The
            // spade ace stays on the stock, so column 3 has 12 cards and the tableau has 51.
            Assert.Equal(i == 3 ? 12 : 13, column.Count);
            Assert.All(column, c => Assert.True(c.bFaceup && c.eSuit == suits[i]));
            Assert.Equal(Value.KING, column[0].eValue);
        }
        Assert.Equal(Where.STOCK, Find(Suit.Spade, Value.ACE).eWhere);
        Assert.Equal(51, Cards.Count(c => c.eWhere == Where.TABLEAU));
    }
}
