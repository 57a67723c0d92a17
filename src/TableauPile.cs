/*
 * Holds the seven tableau columns as lists of cards, ordered bottom to top, and applies the
 * stacking rule of alternating colour and descending value. Each added card has its column and
 * position recorded on it, so GetMyPos can later lay it out by walking the cards beneath.
 * Distribute animates the deal card by card with touch blocked and then starts GameManager's
 * clock. Solve plays out the remaining cards through GameBoard's pick and release events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TableauPile : MonoBehaviour
{
    /// <summary>
    /// One list per column, created in Awake; index 0 is the bottom card.
    /// </summary>
    private List<Card>[] myList;
    public TableauPile(int id)
    {
        Debug.Log("TableauPile");
    }
    private void Awake()
    {
        myList = new List<Card>[7];

        for (int i = 0; i < 7; i++)
        {
            myList[i] = new List<Card>();
        }
    }
    // Use this for initialization
    private void Start()
    {

    }
    // Update is called once per frame
    private void Update()
    {

    }
    // INCLUDING RULES
    public bool ValidCard(List<Card> list, int index)
    {
        // Only the first card of the moving run is tested: an empty column takes only a king,
        // otherwise the card must differ in colour from the top card and be exactly one value
        // lower, such as a black 7 on a red 8.
        List<Card> cards = myList[index];
        Card card = list[0];
        int count = cards.Count;
        if (count == 0)
        {
            if (card.eValue != Value.KING)
                return false;
        }
        else
        {
            Card last = cards[count - 1];

            bool r1 = last.isRed();
            bool r2 = card.isRed();
            if (r1 == r2)
                return false;

            if (last.eValue != card.eValue + 1)
                return false;
        }

        return true;
    }
    public void AddCards(List<Card> list, int index, bool move = true)
    {
        foreach (Card card in list)
        {
            AddCard(card, index, move);
        }
    }
    public void AddCard(Card card, int index, bool move = true)
    {
        List<Card> cards = myList[index];
        // The card's position is the column size before insertion, so the first card gets 0.
        int idx = cards.Count;

        cards.Add(card);
        card.SetIndex(idx);
        card.SetWhere(Where.TABLEAU, index);
        // Passing move as false records the card without animating it; Distribute moves such cards
        // later.
        if (move)
            card.MoveToMyPos();
    }

    public List<Card> GetListFromThisCard(Card card)
    {
        // iTag on a tableau card holds its column, as set through SetWhere.
        int id = card.iTag;
        List<Card> list = myList[id];
        int idx = list.IndexOf(card);
        if (idx == -1)
            idx = -1;

        // Collects the card and every card above it, which is the run that moves with it.
        List<Card> temp = new List<Card>();
        for (int i = idx; i < list.Count; i++)
            temp.Add(list[i]);

        return temp;
    }
    public void RemoveCards(List<Card> list, int index)
    {
        foreach (Card card in list)
        {
            myList[index].Remove(card);
        }
    }
    private IEnumerator Distribute()
    {
        // Touch is held off for the whole deal and released only after the last card has moved.
        Card.bDistributing = true;
        Card.iCanTouch++;
        int cnt = 0;
        if (GameBoard.isTesting)
        {
            // The testing layout moves 13 rows across four columns, skipping the last slot of the
            // fourth column, for 51 cards.
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (j == 3 && i == 12)
                        continue;
                    GameManager.soundManager.PlaySfx(SoundManager.SFX_SHUFFLE);
                    cnt++;
                    myList[j][i].MoveToMyPos();
                    yield return new WaitForSeconds(Global.SHUFFLE_TIME / 5f);
                }
                yield return new WaitForSeconds(0.2f);
            }
        }
        else
        {
            // Pass i deals row i across columns i to 6, so column j ends up with j + 1 cards, 28
            // in all; the cards are already in the lists and only their movement is animated here.
            for (int i = 0; i < 7; i++)
            {
                for (int j = i; j < 7; j++)
                {
                    GameManager.soundManager.PlaySfx(SoundManager.SFX_SHUFFLE);
                    cnt++;
                    myList[j][i].MoveToMyPos();
                    yield return new WaitForSeconds(Global.SHUFFLE_TIME / 5f);
                }
                yield return new WaitForSeconds(0.2f);
            }
        }
        Card.iCanTouch--;
        Card.bDistributing = false;
        // The session clock starts only once the deal is finished.
        GameManager.GetInstance.StartCoroutine("CounterTime");
    }

    public List<Card> GetList(int index)
    {
        return myList[index];
    }
    public bool FlipLastCard(int index, bool faceup = true)
    {
        List<Card> cards = myList[index];
        if (cards.Count > 0)
        {
            int last = cards.Count;
            Card card = cards[last - 1];
            // Returns false without changing anything when the top card already has the requested
            // face.
            if (card.bFaceup == faceup)
                return false;
            // Turning the top card back face down is refused if the card below it is face up.
            if (last > 1 && !faceup == true)
            {
                Card prev = cards[last - 2];
                if (prev.bFaceup == true)
                    return false;
            }
            if (!card.bFaceup && faceup)
            {
                // The face flag is set before the animation starts, so checks made during the flip
                // already see the card as face up.
                card.bFaceup = faceup;
                card.StartCoroutine("FlipAnimation", faceup);
            }
            else if (card.bFaceup && !faceup)
            {
                card.SetFaceup(faceup);
            }
            return true;
        }
        return false;
    }
    public Vector3 GetMyPos(Card card)
    {
        Vector3 pos = GameBoard.GetInstance.trTableau[card.iTag].position;
        // Each card below shifts this one down by the face-up or face-down spacing: at index 2,
        // above one face-down and one face-up card, y drops by fDistFaceDown plus fDistFaceUp.
        for (int i = 0; i < card.GetIndex(); i++)
        {
            if (myList[card.iTag][i].bFaceup)
                pos.y -= GameBoard.GetInstance.fDistFaceUp;
            else
                pos.y -= GameBoard.GetInstance.fDistFaceDown;
        }
        return pos;
    }
    public Vector3 GetLastPos(int index)
    {
        Vector3 pos = GameBoard.GetInstance.trTableau[index].position;
        if (myList[index].Count > 0)
        {
            // Uses the top card's actual transform position, which can differ from its layout slot
            // while it is moving.
            pos = myList[index][myList[index].Count - 1].transform.position;
        }
        return pos;
    }

    public bool IsLast(Card card)
    {
        List<Card> cards = myList[card.iTag];
        int count = cards.Count;
        int idx = cards.IndexOf(card);

        if (idx == count - 1)
            return true;
        //no
        return false;
    }
  
    /// <summary>
    /// Empty columns are skipped, so an empty tableau also counts as all face up.
    /// </summary>
    public bool IsAllFaceup()
    {
        bool bFail = false;
        for (int i = 0; i < 7; i++)
        {
            List<Card> cards = myList[i];
            if (cards.Count == 0)
                continue;
            foreach (Card card in cards)
            {
                if (card.bFaceup == false)
                {
                    bFail = true;
                    break;
                }
            }
            if (bFail)
                break;
        }
        if (bFail)
            return false;
        return true;
    }
    public bool IsEmtpy()
    {
        for (int i = 0; i < 7; i++)
        {
            if (myList[i].Count > 0)
                return false;
        }
        return true;
    }
    private IEnumerator Solve()
    {
        yield return new WaitForSeconds(Global.CARD_MOVE_TIME);
        int cnt = 0;
        // Each sweep tries the top card of every column and repeats until all columns are empty.
        while (!IsEmtpy())
        {
            for (int i = 0; i < 7; i++)
            {
                // The put-card sound plays on every tenth column visit, empty columns included.
                if ((cnt % 10) == 0)
                    GameManager.soundManager.PlaySfx(SoundManager.SFX_PUTCARD);
                cnt++;
                List<Card> list = myList[i];
                if (list.Count == 0)
                    continue;
                Card card = list[list.Count - 1];
                GameBoard.GetInstance.PickedEvent(card);
                // A pause follows only when ReleasedEvent returns false.
                if (!GameBoard.GetInstance.ReleasedEvent())
                    yield return new WaitForSeconds(Global.CARD_MOVE_TIME / 4f);
            }
        }
        GameBoard.GetInstance.EndAnimation();
    }
}
