/*
 * Keeps the stock as a list whose front is the next card dealt to the waste. RemoveCards takes up
 * to three cards from the front, and the AddCards coroutine, started by name, flies returned cards
 * in from the waste and restores their order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StockPile : MonoBehaviour
{
    List<Card> myList;
    void Awake()
    {
        myList = new List<Card>();
    }

    // Use this for initialization
    void Start()
    { }

    // Update is called once per frame
    void Update()
    { }

    IEnumerator AddCards(List<Card> list)
    {
        int count = list.Count;
        // Card.iCanTouch rises by the card count for the animation and falls by the same amount at
        // the end.
        Card.iCanTouch += count;
		float time = 0.1f;
		// Up to three cards take 0.1 s each, while larger runs share 0.3 s; for example, 24 cards
		// take 0.0125 s each.
		if (count > 3) {
			time = 0.3f / count;
		}

        for (int i = count - 1; i > -1; i--)
        {
            list[i].transform.position = GameBoard.GetInstance.trWaste[0].position;
        }

        // Going from the last card down with front insertion leaves list[0] at the front again,
        // and the sound plays on indices divisible by 3.
        for (int i = count - 1; i > -1; i--)
        {
			if (i % 3 == 0) {
				GameManager.soundManager.PlaySfx (SoundManager.SFX_STOCKTOWASTE);
			}
			AddCard(list[i], true, true);
			yield return new WaitForSeconds(time);
        }

        Card.iCanTouch -= count;
        GameBoard.GetInstance.pileWaste.StartCoroutine("Reposition");
    }

    public void AddCard(Card card, bool move = false, bool reverse = false)
    {
		
        int index = myList.Count;
        if (reverse)
            myList.Insert(0, card);
        else
            myList.Add(card);

        card.SetWhere(Where.STOCK);
        card.SetIndex(index, !move);

        if (move)
        {
            card.MoveToMyPos(false, true);
        }
    }

    public bool IsEmpty()
    {
        if (myList.Count == 0)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Takes up to three cards from the front: two when only two remain, and an empty list from an
    /// empty stock.
    /// </summary>
    public List<Card> RemoveCards()
    {
        List<Card> list = new List<Card>();
        int max = myList.Count;

        for (int i = 0; i < 3; i++)
        {
            if (i >= max)
                break;

            Card card = myList[i];
            list.Add(card);
        }

        foreach (Card card in list)
        {
            myList.Remove(card);
        }
        return list;
    }

    public void RemoveAll()
    {
        myList.Clear();
    }

    public Vector3 GetMyPos()
    {
        return GameBoard.GetInstance.trStock.position;
    }

    public bool IsLast(Card card)
    {
        List<Card> list = myList;
        int max = list.Count;
        if (list.IndexOf(card) == max - 1)
            return true;
        else
            return false;
    }
}
