/*
 * Checks the move rules, both through the pile checks directly and through drags and taps: which
 * cards columns and foundations accept, where a drop lands, how moves score and what undo
 * restores. Most tests use the test deal, where the first four columns hold whole suits from king
 * down and only the spade ace stays on the stock.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    /// <summary>
    /// Wraps one card in the list form that the pile checks take.
    /// </summary>
    static List<Card> One(Suit suit, Value value)
    {
        return new List<Card> { Find(suit, value) };
    }

    [Fact]
    public void ColumnsAndFoundationsTakeOnlyFittingCards()
    {
        Match("", true);
        TableauPile tableau = Board.pileTableau;
        // Columns 4 to 6 start empty in the test deal, so only a king fits there. The heart ace
        // fits under the spade two that ends column 3, the club ace does not, and the spade two
        // cannot go onto the diamond ace that ends column 0.
        Assert.True(tableau.ValidCard(One(Suit.Diamond, Value.KING), 4));
        Assert.False(tableau.ValidCard(One(Suit.Club, Value.QUEEN), 4));
        Assert.True(tableau.ValidCard(One(Suit.Heart, Value.ACE), 3));
        Assert.False(tableau.ValidCard(One(Suit.Club, Value.ACE), 3));
        Assert.False(tableau.ValidCard(One(Suit.Spade, Value.TWO), 0));
        FoundationPile foundation = Board.pileFoundation;
        Assert.True(foundation.VaildCard(One(Suit.Diamond, Value.ACE), 0));
        Assert.False(foundation.VaildCard(One(Suit.Diamond, Value.TWO), 0));
        Tap(Find(Suit.Diamond, Value.ACE));
        Assert.True(foundation.VaildCard(One(Suit.Diamond, Value.TWO), 0));
        Assert.False(foundation.VaildCard(One(Suit.Club, Value.TWO), 0));
        Assert.False(foundation.VaildCard(One(Suit.Diamond, Value.THREE), 0));
        // A foundation takes only a single card, even when the run is in order.
        Assert.False(foundation.VaildCard(new List<Card> { Find(Suit.Diamond, Value.TWO), Find(Suit.Diamond, Value.THREE) }, 0));
    }

    [Fact]
    public void DropGoesToAFoundationBeforeANearerColumnAndElseToTheNearestColumn()
    {
        Match("", true);
        Tap(Find(Suit.Diamond, Value.ACE));
        Card ace = Find(Suit.Club, Value.ACE);
        // The diamond ace already fills foundation 0, so the club ace dropped here goes to slot 1.
        // The king then drags its whole column, 12 cards once the ace has left, into empty column
        // 5 at x 840, with each card 60 below the one before.
        Drag(ace, 120, 1560);
        Assert.Equal(Where.FOUNDATION, ace.eWhere);
        Assert.Equal(1, ace.iTag);
        Card king = Find(Suit.Diamond, Value.KING);
        Drag(king, 880, 1420);
        Assert.Equal(12, Board.pileTableau.GetList(5).Count);
        Assert.Equal(king, Board.pileTableau.GetList(5)[0]);
        Assert.Equal(Board.pileTableau.GetMyPos(Find(Suit.Diamond, Value.TWO)), Find(Suit.Diamond, Value.TWO).transform.position);
        Assert.Equal(new Vector3(840, 1420 - 11 * 60, 0), Find(Suit.Diamond, Value.TWO).transform.position);
    }

    [Fact]
    public void FoundationMovesScoreByRankAndAReturnCostsNinety()
    {
        GameManager gm = Match("", true);
        // These are running totals for the diamonds ace to six, built from steps of 60, 50, 40,
        // 30, 20 and 20.
        int[] ladder = { 60, 110, 150, 180, 200, 220 };
        for (int v = 0; v < ladder.Length; v++)
        {
            Tap(Find(Suit.Diamond, (Value)v));
            Assert.Equal(ladder[v], gm.iScore);
        }
        Tap(Find(Suit.Club, Value.ACE));
        Tap(Find(Suit.Heart, Value.ACE));
        Drag(Find(Suit.Heart, Value.ACE), 240, 700);
        Assert.Equal(Where.TABLEAU, Find(Suit.Heart, Value.ACE).eWhere);
        // Two more aces bring the score to 340; returning the heart ace to a column costs 90,
        // leaving 250.
        Assert.Equal(340 - 90, gm.iScore);
        Assert.Equal("250", gm.txtScore.text);
    }

    [Fact]
    public void WasteToColumnScoresForty()
    {
        GameManager gm = Match();
        for (int draw = 0; draw < 8; draw++)
        {
            Run("down 990 1650", "up", "wait 1");
            Card top = Cards.Where(c => c.eWhere == Where.WASTE).OrderBy(c => c.GetIndex()).Last();
            // Makes up to eight draws and uses the first column the top waste card fits, dropping
            // the card 60 below that column's last card; its 40 points are the only score.
            int column = Enumerable.Range(0, 7).Where(i => Board.pileTableau.ValidCard(new List<Card> { top }, i)).DefaultIfEmpty(-1).First();
            if (column < 0)
                continue;
            Vector3 last = Board.pileTableau.GetList(column).Last().transform.position;
            Drag(top, last.x, last.y - 60);
            Assert.Equal(Where.TABLEAU, top.eWhere);
            Assert.Equal(40, gm.iScore);
            return;
        }
        Assert.Fail("no waste card fitted a column");
    }

    [Fact]
    public void UndoReversesADrawAndAPass()
    {
        Match("", true);
        Card ace = Find(Suit.Spade, Value.ACE);
        // With only the spade ace on the stock, undoing a draw puts it back on the stock, and
        // undoing a turn-back returns it to the waste at (690, 1650).
        Run("down 990 1650", "up", "wait 1", "click btnUndo", "wait 1");
        Assert.Equal(Where.STOCK, ace.eWhere);
        Assert.Equal(Board.trStock.position, ace.transform.position);
        Run("down 990 1650", "up", "wait 1", "click imgStock", "wait 1");
        Assert.Equal(Where.STOCK, ace.eWhere);
        Run("click btnUndo", "wait 1");
        Assert.Equal(Where.WASTE, ace.eWhere);
        Assert.Equal(new Vector3(690, 1650, 0), ace.transform.position);
        // A press on the stock without a release before the undo still leaves the ace on the
        // stock.
        Run("click imgStock", "wait 1", "down 990 1650", "click btnUndo", "wait 1");
        Assert.Equal(Where.STOCK, ace.eWhere);
        Assert.Equal(Board.trStock.position, ace.transform.position);
    }

    [Fact]
    public void TurningUpACardScoresFortyAndUndoTurnsItBack()
    {
        GameManager gm = Match("ForceAce=true", false, "11");
        // Column 0 holds one card, so the search starts at 1 to find an ace with a face-down card
        // below it. Moving the ace scores 60 and turning up the card scores 40, 100 in all, and
        // undo takes both back.
        int column = Enumerable.Range(1, 6).First(i => Board.pileTableau.GetList(i).Last().eValue == Value.ACE);
        List<Card> cards = Board.pileTableau.GetList(column);
        Card under = cards[cards.Count - 2];
        Tap(cards.Last());
        Assert.True(under.bFaceup);
        Assert.Equal(100, gm.iScore);
        Run("click btnUndo", "wait 2");
        Assert.False(under.bFaceup);
        Assert.Equal(0, gm.iScore);
        Assert.Equal(column + 1, Board.pileTableau.GetList(column).Count);

        // A move from a column that turns nothing up leaves the card below face up on undo.
        gm = Match();
        Card ace = Find(Suit.Diamond, Value.ACE);
        Card two = Find(Suit.Club, Value.TWO);
        Tap(ace);
        // The ace is sent up, returned under the club two and sent up again; undo must restore the
        // score taken after the return.
        Drag(ace, two.transform.position.x, two.transform.position.y - 60);
        Assert.Equal(Where.TABLEAU, ace.eWhere);
        int score = gm.iScore;
        Tap(ace);
        Run("click btnUndo", "wait 2");
        Assert.True(two.bFaceup);
        Assert.Equal(Where.TABLEAU, ace.eWhere);
        Assert.Equal(score, gm.iScore);
    }

    [Fact]
    public void ClockTextAndNoticesFollowTheTime()
    {
        GameManager gm = Match();
        gm.UpdateTime(125);
        Assert.Equal("2:05", gm.txtTime.text);
        gm.UpdateTime(45);
        Assert.Equal(":45", gm.txtTime.text);
        int sounds = Engine.log.Count(l => l == "Sound: stopwatch");
        // Moving to 241 and then 240 logs no stopwatch sound, and 180 logs one; afterwards the
        // four-minute and three-minute notices are both on screen.
        gm.UpdateTime(241);
        gm.UpdateTime(240);
        Assert.Equal(sounds, Engine.log.Count(l => l == "Sound: stopwatch"));
        gm.UpdateTime(180);
        Assert.Equal(sounds + 1, Engine.log.Count(l => l == "Sound: stopwatch"));
        string[] notices = Engine.SceneObjects().Select(go => go.GetComponent<UnityEngine.UI.Text>()).Where(t => (object)t != null).Select(t => t.text).ToArray();
        Assert.Contains("4 MINUTES LEFT", notices);
        Assert.Contains("3 MINUTES LEFT", notices);
        // A green channel of 1 shows the clock is no longer drawn in pure red.
        Assert.Equal(Color.white.r, gm.txtTime.color.g);
    }
}
