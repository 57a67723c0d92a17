/*
 * Coordinates a solitaire board of seven tableau columns, four foundations, a stock and a
 * three-slot waste, acting as a scene-wide singleton that the pile components reach through
 * GetInstance. Awake loads the 52 face sprites and finds the slot transforms by name;
 * CreateNewGame measures card spacing, shuffles and deals. During a drag, PickedEvent lifts cards
 * into the moving pile and ReleasedEvent drops them on the nearest legal target or sends them
 * back. Each committed move becomes the single undoable Event and may queue a score popup, which
 * ScoreAnimation spawns one at a time; once stock and waste are empty and every tableau card is
 * face up, the tableau's Solve coroutine finishes the game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameBoard : MonoBehaviour
{
    /// <summary>
    /// IsValid uses these as the horizontal and vertical drop tolerance; CreateNewGame overwrites
    /// both from the marker transforms, so these values hold only until a game starts.
    /// </summary>
    public static float Card_Width = 85f; 		//card width
    public static float Card_Height = 128f; 		//card height

    /// <summary>
    /// Set in Awake and read through GetInstance by the pile components and Score.
    /// </summary>
    public static GameBoard instance;

    /// <summary>
    /// Holds at most one Event, because AddEvent clears it before adding, so Undo can reverse only
    /// the latest move.
    /// </summary>
    public List<Event> gameEvent = new List<Event>();
    /// <summary>
    /// Queue of pending score popups, filled by AddScore and drained front first by ScoreAnimation.
    /// </summary>
    public List<ScoreVariable> scoreList = new List<ScoreVariable>();

    public Card prefabCard;
    public GameObject imgGameBoard;
    public Transform[] trFoundation;
    public Transform[] trWaste;
    public Transform trStock;
	public Transform trWasteBoard;
    public Transform[] trTableau;
    /// <summary>
    /// Indexed [suit, value] by the enums' integer values, 4 by 13, and filled in Awake.
    /// </summary>
    public Sprite[,] sprCard;
    public Sprite sprCardBack;
    /// <summary>
    /// Both gaps are derived in CreateNewGame, where the face-up gap is set to six times the
    /// face-down one.
    /// </summary>
    public float fDistFaceDown;     //distance between cards
    public float fDistFaceUp;       //distance between cards
    public bool bUndoActive;

    public TableauPile pileTableau;
    public StockPile pileStock;
    public WastePile pileWaste;
    public FoundationPile pileFoundation;
    public MovingPile pileMoving;

    public static bool isTesting = false;

    /// <summary>
    /// True while ScoreAnimation runs, so AddScore starts a new coroutine only when none is
    /// draining the queue.
    /// </summary>
    public bool isScoreAnimating;

    /// <summary>
    /// Returns the cached instance, or searches the scene for a GameBoard when none is cached; the
    /// result is null when the scene holds none.
    /// </summary>
    public static GameBoard GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameBoard)) as GameBoard;

                if (instance == null)
                {
                    return null;
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Builds the sprite table and finds the board slots under GameCanvas/GameBoard by object name,
    /// so renaming any of those objects makes Find return null and breaks the lookups that follow.
    /// </summary>
    void Awake()
    {
        instance = this;

        sprCard = new Sprite[4, 13];
        for (Suit s = Suit.Spade; (int)s < 4; s++)
        {
            for (Value v = Value.ACE; (int)v < 13; v++)
            {
                // File numbers run from 1, so value index 0 loads suffix _1 and index 12 loads
                // _13.
                string path = "Gameplay/game_card_" + Card.GetSuitName(s) + "_" + ((int)(v) + 1);
                sprCard[(int)s, (int)v] = Resources.Load<Sprite>(path);
            }

        }

        trFoundation = new Transform[4];
        trWaste = new Transform[3];
        trTableau = new Transform[7];

        trStock = GameObject.Find("GameCanvas").transform.Find("GameBoard").transform.Find("imgStock");

        for (int i = 0; i < 4; i++)
        {
            trFoundation[i] = GameObject.Find("GameCanvas").transform.Find("GameBoard").transform.Find("imgFoundation" + (i + 1)).transform;
        }
        for (int i = 0; i < 3; i++)
        {
            trWaste[i] = GameObject.Find("GameCanvas").transform.Find("GameBoard").transform.Find("imgWaste").transform.Find("imgWaste" + (i + 1)).transform;
        }

		trWasteBoard = GameObject.Find("GameCanvas").transform.Find("GameBoard").transform.Find("imgWaste");

        for (int i = 0; i < 7; i++)
        {
            trTableau[i] = GameObject.Find("GameCanvas").transform.Find("GameBoard").transform.Find("imgTableau" + (i + 1)).transform;
        }

		// A height-to-width ratio above 1.5 counts as a tall screen: 1920 by 1080 gives about 1.78
		// and keeps the layout, while 1024 by 768 gives about 1.33 and takes the shifts below.
		float ratioAspect = (float) Screen.height / (float) Screen.width;

		if (ratioAspect > 1.5f) {
			Global.isIphone5 = true;
		} else {
			Global.isIphone5 = false;
		}

		// On shorter screens the foundation row, the waste board and the stock move up 22 local
		// units and the tableau columns move up 44, applied to local positions each time Awake
		// runs.
		if (!Global.isIphone5)
		{
			for (int i = 0; i < 4; i++)
			{
				Vector3 pos = trFoundation[i].localPosition;
				pos.y = pos.y + 22f;
				trFoundation[i].localPosition = pos;
			}

			Vector3 pos2 = trWasteBoard.localPosition;
			pos2.y = pos2.y + 22f;
			trWasteBoard.localPosition = pos2;

			Vector3 pos3 = trStock.localPosition;
			pos3.y = pos3.y + 22f;
			trStock.localPosition = pos3;

			for (int i = 0; i < 7; i++)
			{
				Vector3 pos = trTableau[i].localPosition;
				pos.y = pos.y + 44f;
				trTableau[i].localPosition = pos;
			}
		}
    }

    //----------Start game-----------

    public void CreateNewGame()
    {
        // Measures card size from the scene, shuffles 52 new cards, deals them to the tableau and
        // stock, and then lets the tableau's Distribute coroutine animate the deal.
        Global.isGamePlaying = true;

        Application.runInBackground = true;

        //get card size

        Transform _stockPos = GameObject.Find ("GameCanvas").transform.Find ("GameBoard").transform.Find ("imgTableau7_1").transform;
        Transform _stockPos2 = GameObject.Find ("GameCanvas").transform.Find ("GameBoard").transform.Find ("imgTableau7_1").transform.Find ("imgTableau7_2").transform;


        // Doubling the x and y gaps between the two markers gives the world-space card size used
        // by IsValid; for example, markers 0.6 apart horizontally give a Card_Width of 1.2.
        Card_Width = Mathf.Abs(_stockPos.position.x-_stockPos2.position.x)*2;
        Card_Height = Mathf.Abs (_stockPos.position.y-_stockPos2.position.y)*2;



        //calculate distance between cards
        float f = Mathf.Abs(_stockPos.position.y - trTableau[6].position.y);
        // The vertical gap between the marker and column seven is split into 78 face-down steps;
        // for example, a 3.9 gap gives 0.05 per face-down card and 0.3 per face-up card.
        fDistFaceDown = f / 78;
        fDistFaceUp = fDistFaceDown * 6;



        // -------- waiting for card swap ------
        Card.iCanTouch = 0;


        //General Suit and Number card
        List<Card> listTmp = new List<Card>();
        // listTmp holds the 52 cards in creation order, and listMy receives them in shuffled
        // order.
        List<Card> listMy = new List<Card>();

        for (Suit Suit_ = Suit.Spade; (int)Suit_ < 4; Suit_++)
        {
            for (Value Value_ = Value.ACE; (int)Value_ < 13; Value_++)
            {
                //direct create card
                Card card = Instantiate(prefabCard);
                card.Create(Suit_, Value_);
                listTmp.Add(card);
            }
        }

        //random card create
		int index = 0;
        while (listTmp.Count > 0)
        {
            // Draws a random remaining card each pass, a shuffle without replacement; during a
            // match, the match's cross-platform generator replaces Unity's, reduced modulo the
            // remaining count.
            int rnd = UnityEngine.Random.Range(0, listTmp.Count);
			if (SkillzCrossPlatform.IsMatchInProgress ()) {

				Debug.Log ("SkillzCrossPlatform.Random: Random Arrangement: " + listTmp.Count);

				rnd = SkillzCrossPlatform.Random.Range (0, 1073741823) % listTmp.Count;
			}

			// Test mode always takes the first remaining card, which leaves the deck in creation
			// order.
			if (isTesting) {
				rnd = 0;
			}
			
            Card card = listTmp[rnd];
            card.SetIndex(index, true);     // change index and sorting order
            index++;
            
            //push list
            listTmp.RemoveAt(rnd);
            listMy.Add(card);
        }

		// Collects the four aces wherever they landed, while list_ace2 gathers the dealt face-up
		// cards as swap targets.
		List<Card> list_ace = listMy.FindAll( card => card.eValue == Value.ACE );
		List<Card> list_ace2 = new List<Card>();

        //tableau pile arrange
		if (isTesting) {
			// The test deal takes from the end of the list and fills columns 0 to 3 face up with
			// 13 cards each, except 12 in column 3, so 51 cards are dealt and one is left for the
			// stock.
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 13; j++)
				{
					if (i == 3 && j == 12) {
						continue;
					}
					Card card = listMy[listMy.Count - 1];
					card.SetFaceup(true);
					pileTableau.AddCard(card, i, false);
					listMy.RemoveAt(listMy.Count - 1);
				}
			}
		} else {
	        // The normal deal takes from the end of the list: row i puts one card on each column j
	        // from i to 6, so column j ends with j+1 cards, 28 in all. Only the card dealt when i
	        // equals j, the column's top card, is face up, and the other 24 cards go to the stock.
	        for (int i = 0; i < 7; i++)
	        {
	            for (int j = i; j < 7; j++)
	            {
	                Card card = listMy[listMy.Count - 1];
	                listMy.Remove(card);
	
					card.SetFaceup(i == j);
	                if (i == j) {
						list_ace2.Add(card);
	                }
	
	                pileTableau.AddCard(card, j, false);
	            }
	        }
		}

		// Swaps value, suit and face sprite between a random ace and the chosen face-up tableau
		// card, so that card shows an ace; the GameObjects themselves stay where they were dealt.
		if (GameManager.ForceAce)
		{
			Card _sourceCard;
			Card _targetCard;

			if (SkillzCrossPlatform.IsMatchInProgress ()) {
				Debug.Log ("SkillzCrossPlatform.Random: Force Ace");

				// During a match, both list indices come from the match generator taken modulo the
				// list size; otherwise they come from Unity's Random.
				_sourceCard = list_ace [SkillzCrossPlatform.Random.Range (0, 10000) % list_ace.Count];
				_targetCard = list_ace2 [SkillzCrossPlatform.Random.Range (0, 10000) % list_ace2.Count];
			} else {
				_sourceCard = list_ace [UnityEngine.Random.Range (0, 10000) % list_ace.Count];
				_targetCard = list_ace2 [UnityEngine.Random.Range (0, 10000) % list_ace2.Count];
			}

			Value tmpVal = _targetCard.eValue;
			Suit tmpSuit = _targetCard.eSuit;
			Sprite tmpSprite = _targetCard.imgUp.sprite;
			_targetCard.eValue = Value.ACE;
			_targetCard.eSuit = _sourceCard.eSuit;
			_targetCard.imgUp.sprite = _sourceCard.imgUp.sprite;
			_sourceCard.eValue = tmpVal;
			_sourceCard.eSuit = tmpSuit;
			_sourceCard.imgUp.sprite = tmpSprite;
		}

        //rest card is going to stockpile
        foreach (Card card in listMy)
        {
            // The remaining shuffled cards go to the stock without moving or animating.
            pileStock.AddCard(card, false, false);
        }

        // Started by name, so the tableau component needs an IEnumerator called Distribute.
        pileTableau.StartCoroutine("Distribute");

        listTmp.Clear();
        listMy.Clear();
        listTmp = null;
        listMy = null;
    }
    //---------Picked & Relase---------
    public void PickedEvent(Card card)
    {
        // Lifts the touched card out of its pile into the moving pile, and from the tableau the
        // card and everything stacked on it move together; a stock card matches no case and is not
        // lifted.
        Where where = card.eWhere;

        switch (where)
        {
            case Where.FOUNDATION:
                pileFoundation.RemoveLast(card.iTag);
                pileMoving.AddCard(card);
                break;
            case Where.TABLEAU:
                List<Card> list = pileTableau.GetListFromThisCard(card);
                pileTableau.RemoveCards(list, card.iTag);

                pileMoving.AddCards(list);
                break;
            case Where.WASTE:
                pileWaste.RemoveLast();
                pileMoving.AddCard(card);
                break;
        }
    }

    /// <summary>
    /// Handles a drop. Returns false when the moving cards were placed on a new pile, and true when
    /// they are sent back, in which case MovingPile.RemoveMe returns them to their source.
    /// </summary>
    public bool ReleasedEvent()
    {
        bool bCancel = true;

        pileMoving.Scale(false);

        List<Card> lstMoving = pileMoving.GetList();

        //get target
        Card card = lstMoving[0];
        // GetTargetWhere uses the first moving card's source pile so it can skip the pile the
        // cards came from.
        WhereWithIndex whereWithIndex = GetTargetWhere(card);

        //is same pile?
        if (whereWithIndex.where == card.eWhere && whereWithIndex.index == card.iTag)
            whereWithIndex.isValid = false;

        //not valid and count moving is 1
        if (!whereWithIndex.isValid && lstMoving.Count == 1 && card.eWhere != Where.FOUNDATION)
        {
            // A single card that was not dropped on a valid pile and was not taken from a
            // foundation is offered to the foundations instead, so releasing a playable card
            // anywhere can still send it home.
            whereWithIndex = pileFoundation.CheckThisCard(lstMoving);
        }

        if (whereWithIndex.isValid)
        {
            int score = 0;
            int totalScore = 0;
            int tag = -1;
            Vector3 pos = Vector3.zero;

            // The column the cards left plays its animation at its new last position.
            if (card.eWhere == Where.TABLEAU)
                trTableau[card.iTag].GetComponentInChildren<TableauAnimator>().Play(pileTableau.GetLastPos(card.iTag));

			if (card.eWhere == Where.TABLEAU && whereWithIndex.where == Where.FOUNDATION) {
				FoundationAnimator foundationAnimator = trFoundation [whereWithIndex.index].GetComponentInChildren<FoundationAnimator> ();
				foundationAnimator.Play (card.eSuit);

                pos = trFoundation[whereWithIndex.index].position;
                // Foundation points fall as the card rises: the penalty is the card's value index
                // times 10, capped at Value.FIVE's index. A card at index 0 scores 60 from the
                // tableau and 100 from the waste, and each index up to the cap costs 10 more.
                score = 60 + -(int)((int)card.eValue < 5 ? card.eValue : Value.FIVE)*10;
			} else if(card.eWhere == Where.WASTE && whereWithIndex.where == Where.FOUNDATION) {
				FoundationAnimator foundationAnimator = trFoundation [whereWithIndex.index].GetComponentInChildren<FoundationAnimator> ();
				foundationAnimator.Play (card.eSuit);

                pos = trFoundation[whereWithIndex.index].position;
                score = 100 + -(int)((int)card.eValue < 5 ? card.eValue : Value.FIVE)*10;
            }
            else if (card.eWhere == Where.WASTE && whereWithIndex.where == Where.TABLEAU)
            {
                pos = card.transform.position;
                score = 40;
            }
            else if (card.eWhere == Where.FOUNDATION && whereWithIndex.where == Where.TABLEAU)
            {
                // Moving a card back from a foundation costs 90, shown at the target column's last
                // card.
                pos = pileTableau.GetLastPos(whereWithIndex.index);
                score = -90;
            }

            // While the auto-solve runs, points go straight into GameManager.iScore and restart
            // its ScoreCounter, with no popups and no flip bonus.
            if (!GameManager.GetInstance.bGameSuccess)
            {
                if (score != 0)
                {
                    totalScore += score;
                    AddScore(pos, score, false);
                }

                //flip card
                if (card.eWhere == Where.TABLEAU && pileTableau.FlipLastCard(card.iTag, true))
                {
                    // Turning up the newly uncovered column card earns 40, and tag 1 marks the
                    // event so Undo can turn that card back down.
                    tag = 1;
                    score = 40;
                    totalScore += score;
                    AddScore(pileTableau.GetLastPos(card.iTag), score, false);
                }
            }
            else //for success
            {
                GameManager.GetInstance.iScore += score;
                if (GameManager.GetInstance.bScoreCounting)
                {
                    GameManager.GetInstance.StopCoroutine("ScoreCounter");
                }
                GameManager.GetInstance.StartCoroutine("ScoreCounter");
            }

            //remember move
            Event e = new Event(3);
            e.from = card.eWhere;
            e.fromTag = card.iTag;
            e.to = whereWithIndex.where;
            e.toTag = whereWithIndex.index;
            e.score = totalScore;
            e.tag = tag;
            foreach (Card cd in lstMoving)
            {
                e.list.Add(cd);
            }
            AddEvent(e);

            //update from pile
            switch (card.eWhere)
            {
                case Where.FOUNDATION:
                    break;
                case Where.TABLEAU:
                    break;
                case Where.STOCK:
                    break;
                case Where.WASTE:
                    // Only a card taken from the waste needs its pile laid out again; the other
                    // cases do nothing.
                    pileWaste.StartCoroutine("Reposition");
                    break;
            }

            //update to pile
            if (whereWithIndex.where == Where.TABLEAU)
            {
                pileTableau.AddCards(lstMoving, whereWithIndex.index);
            }
            else if (whereWithIndex.where == Where.FOUNDATION)
            {
                pileFoundation.AddCards(lstMoving, whereWithIndex.index);
            }
            bCancel = false;

            if (!GameManager.GetInstance.bGameSuccess)
            {
                GameManager.soundManager.PlaySfx(SoundManager.SFX_PUTCARD);

                //If it is go to victory
                if (CheckForSolve())
                {
                    Debug.Log("=========READY FOR SOLVE=========");
                    GameManager.GetInstance.bGameSuccess = true;
                    pileTableau.StartCoroutine("Solve");
                }
            }
        }
        else //can't move
        {
            bCancel = true;
        }

        // Returns the cards to their source when the drop is cancelled, and in both cases clears
        // the moving pile's glow and list.
        pileMoving.RemoveMe(bCancel);

        return bCancel;
    }

    /// <summary>
    /// Finds the legal drop target nearest in x to the first moving card. It checks the four
    /// foundations first and returns a match there before any tableau column is considered, and it
    /// skips the source pile itself.
    /// </summary>
    public WhereWithIndex GetTargetWhere(Card card)
    {
        //nearest card distance
        int distance = 100000;
        WhereWithIndex whereWithIndex = new WhereWithIndex(false);
        WhereWithIndex whereWithIndexFoundation = new WhereWithIndex(false);

        //get card position
        List<Card> list = pileMoving.GetList();
        // tr1 is the top moving card and tr2 the bottom one, which gives the vertical span of the
        // dragged stack.
        Transform tr1 = list[0].transform;
        Transform tr2 = list[list.Count - 1].transform;

        //is valid foundation
        for (int i = 0; i < 4; i++)
        {
            //pass myself card
            if (card.eWhere == Where.FOUNDATION && card.iTag == i)
                continue;

            float curX = tr1.position.x;
            float newX = trFoundation[i].position.x;

            float curFromY = tr1.position.y;
            float curToY = tr2.position.y;
            float newFromY = trFoundation[i].position.y;
            float newToY = trFoundation[i].position.y;

            int dist = IsValid(curX, newX, curFromY, curToY, newFromY, newToY);

            if (dist > -1 && pileFoundation.VaildCard(list, i))
            {
                if (dist < distance)
                {
                    distance = dist;

                    //return data
                    whereWithIndexFoundation.where = Where.FOUNDATION;
                    whereWithIndexFoundation.index = i;
                    whereWithIndexFoundation.isValid = true;
                }
            }
        }

        if (whereWithIndexFoundation.isValid)
        {
            return whereWithIndexFoundation;
        }

        //is valid tableau
        for (int i = 0; i < 7; i++)
        {
            //pass myself card
            if (card.eWhere == Where.TABLEAU && card.iTag == i)
                continue;

            float curX = tr1.position.x;
            float newX = trTableau[i].position.x;

            float curFromY = tr1.position.y;
            float curToY = tr2.position.y;
            float newFromY = trTableau[i].position.y;

            List<Card> lstTableau = pileTableau.GetList(i);
            // A column with more than one card extends the window down to its last card's
            // position; otherwise the window is the slot position alone.
            float newToY = lstTableau.Count > 1 ? pileTableau.GetMyPos(lstTableau[lstTableau.Count - 1]).y : newFromY;

            int dist = IsValid(curX, newX, curFromY, curToY, newToY, newFromY);
            if (dist > -1 && pileTableau.ValidCard(list, i))
            {
                if (dist < distance)
                {
                    distance = dist;

                    whereWithIndex.where = Where.TABLEAU;
                    whereWithIndex.index = i;
                    whereWithIndex.isValid = true;
                }
            }

        }

        // -------- ready --------
        return whereWithIndex;
    }

    /// <summary>
    /// Returns the horizontal gap as an int when the stack overlaps the target within one card
    /// width and height, else -1. The cast truncates world-space gaps: with Card_Width 1.2, srcX
    /// 3.0 and targetX 3.5 the gap is 0.5 and returns 0, so near piles tie and the first one
    /// checked is kept.
    /// </summary>
    public int IsValid(float srcX, float targetX, float srcFromY, float srcToY, float fromY, float toY)
    {
        if (srcX > targetX - Card_Width && srcX < targetX + Card_Width)
        {
            // The stack's top must lie above fromY minus one card height, and its bottom below toY
            // plus one card height.
            if (srcFromY > fromY - Card_Height && srcToY < toY + Card_Height)
            {
                return (int)Mathf.Abs(srcX - targetX);
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Deals up to three cards from the stock onto the waste and records this as the undoable move;
    /// the stock must hold at least one card, because lstCards[0] is read.
    /// </summary>
    public void StockToWaste()
    {
        List<Card> lstCards = GetInstance.pileStock.RemoveCards();

        //remember StockToWaste
        Card card = lstCards[0];
        Event e = new Event(3);
        e.from = card.eWhere;
        // A tag of -1 means no pile index; Undo's STOCK and WASTE branches ignore these tags.
        e.fromTag = -1;
        e.to = Where.WASTE;
        e.toTag = -1;

        foreach (Card cd in lstCards)
        {
            e.list.Add(cd);
        }
        AddEvent(e);

        GetInstance.pileWaste.AddNewCards(lstCards);
    }
    //-------------Undo------------
    public void AddEvent(Event _event)
    {
        gameEvent.Clear(); //only the last move can be undone
        // Turns undo back on and reports the count, which is always 1 here, to GameManager.
        bUndoActive = true;
        gameEvent.Add(_event);
        GameManager.GetInstance.UpdateUndo(gameEvent.Count);
    }

    /// <summary>
    /// Reverses the stored move: it takes the cards off the target pile, puts them back on the
    /// source, and subtracts the move's score through a popup that starts at the score text.
    /// </summary>
    IEnumerator Undo()
    {
        //if it is first try
        if (gameEvent.Count > 0)
        {
            // Undo stays disabled for Global.UNDO_TIME after a reversal, then is turned back on,
            // and the now-empty count is sent to GameManager.
            bUndoActive = false;
            Event selectedEvent = gameEvent[gameEvent.Count - 1];

            Debug.Log(selectedEvent.to);

            //return to current side what you added
            switch (selectedEvent.to)
            {
                case Where.TABLEAU:
                    pileTableau.RemoveCards(selectedEvent.list, selectedEvent.toTag);
                    break;
                case Where.FOUNDATION:
                    pileFoundation.RemoveLast(selectedEvent.toTag);
                    break;
                case Where.WASTE:
                    for (int i = 0; i < selectedEvent.list.Count; i++)
                        pileWaste.RemoveLast();
                    break;
                case Where.STOCK:
                    // An undone pass empties the stock outright instead of removing the event's
                    // cards one by one.
                    pileStock.RemoveAll();
                    break;
            }

            //return to from side
            switch (selectedEvent.from)
            {
                case Where.TABLEAU:
                    // A card that the move turned face up is turned back down before the moved
                    // cards are stacked on it again.
                    if (selectedEvent.tag == 1)
                        pileTableau.FlipLastCard(selectedEvent.fromTag, false);
                    pileTableau.AddCards(selectedEvent.list, selectedEvent.fromTag);
                    break;
                case Where.FOUNDATION:
                    pileFoundation.AddCards(selectedEvent.list, selectedEvent.fromTag);
                    break;
                case Where.WASTE:
                    pileWaste.AddNewCards(selectedEvent.list, false);
                    break;
                case Where.STOCK:
                    pileStock.StartCoroutine("AddCards", selectedEvent.list);
                    break;
            }

            if (selectedEvent.score != 0)
            {
                // The negated score is queued with fromScoreText set, and iScore changes only when
                // that popup finishes.
                AddScore(Vector3.zero, -selectedEvent.score, false, true);
            }
            gameEvent.Remove(selectedEvent);

            yield return new WaitForSeconds(Global.UNDO_TIME);
            bUndoActive = true;
            GameManager.GetInstance.UpdateUndo(gameEvent.Count);
        }
    }

    //-------------Pass-------------

    public bool Pass(bool free)
    {
        // Returns waste cards to the stock and returns false when PassToStock gives null. Unless
        // free, the pass costs Global.PASS_SCORE, charged only when iScore is already at least
        // that amount; with a cost of 100, a score of 80 passes free.
        List<Card> lstCards = pileWaste.PassToStock();

        if (lstCards == null)
            return false;

        if (!free)
        {
            if (GameManager.GetInstance.iScore >= Global.PASS_SCORE)
            {
                int score = -Global.PASS_SCORE;
                AddScore(Vector3.zero, score, false, true);
            }
        }

        //remember WasteToStock
        Card card = lstCards[0];
        Event e = new Event(3);
        e.from = Where.WASTE;
        e.fromTag = -1;
        e.to = Where.STOCK;
        e.toTag = -1;
        foreach (Card cd in lstCards)
        {
            e.list.Add(cd);
        }
        AddEvent(e);
        // Started by name; StockPile.AddCards animates the cards back and raises Card.iCanTouch
        // while it runs.
        pileStock.StartCoroutine("AddCards", lstCards);
        return true;
    }

    //------------- Check for Solve -------------
    public bool CheckForSolve()
    {
        //stock is empty
        if (!pileStock.IsEmpty())
            return false;

        //waste is empty
        if (!pileWaste.IsEmpty())
            return false;

        //all face up
        if (!pileTableau.IsAllFaceup())
            return false;

        return true;
    }

    //------------- END Animation --------------
    public void EndAnimation()
    {
        pileFoundation.StartCoroutine("EndAnimation");
    }

    //------------- Score -------------

    public void AddScore(Vector2 pos, int amount, bool isLocalPos = true, bool fromScoreText = false)
    {
        // The parameter is a Vector2, so callers' Vector3 positions lose their z. isLocalPos
        // defaults to true, but ReleasedEvent, Undo and Pass all pass false.
        ScoreVariable obj = new ScoreVariable(amount, pos, isLocalPos, fromScoreText);
        scoreList.Add(obj);

        if (!isScoreAnimating)
        {
            StartCoroutine("ScoreAnimation");
        }
    }

    /// <summary>
    /// Spawns one Score popup from the front of the queue every 0.1 s until the queue is empty;
    /// entries added meanwhile are picked up by the same loop.
    /// </summary>
    IEnumerator ScoreAnimation()
    {
        isScoreAnimating = true;

        while (scoreList.Count > 0)
        {
            ScoreVariable temp = scoreList[0];

            Score newScore = Instantiate(GameManager.GetInstance.prefabTxtScore);
            newScore.Create(temp.pos, temp.amount, temp.isLocal, temp.isFromScoreText);
            scoreList.RemoveAt(0);

            yield return new WaitForSeconds(0.1f);
        }

        isScoreAnimating = false;
    }

    public int CalculateTimeBonus()
    {
        // The time bonus is the raw GameManager.iTime, with no scaling.
        return GameManager.GetInstance.iTime;
    }

    public void ReleaseGameObjects()
    {
    }
}
