/*
 * Holds the cards being dragged between GameBoard's PickedEvent and ReleasedEvent, drawing them
 * glowing above the board and stacking them under the first card as it moves. RemoveMe ends the
 * drag and sends the cards back to their source when the drop is cancelled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingPile : MonoBehaviour
{
    List<Card> myList;
    public bool isActive;

    void Awake()
    {
        myList = new List<Card>();
    }

	// Use this for initialization
	void Start ()
    {
    }

	/// <summary>
	/// Places each card after the first fDistFaceUp below the one before it, so the stack follows
	/// the first card; nothing happens while the pile is inactive or holds fewer than two cards.
	/// </summary>
	public void UpdatePos()
	{
		if (!isActive)
			return;
		
		int count = myList.Count;
		
		//vaild position
		if (count < 2)
			return;
		
		for (int i = 1; i < count; i++)
		{
			Card card = myList[i];
			Vector3 pos = myList[i-1].transform.position;
			pos.y -= GameBoard.GetInstance.fDistFaceUp;
			card.transform.position = pos;
		}
	}
	
    public void AddCards(List<Card> list)
    {
        foreach (Card card in list)
        {
            AddCard(card, false);
        }

        // AddCards sets the pile active only after the whole run has been added.
        isActive = true;
    }

    public void AddCard(Card card, bool direct = true)
    {
        // Sorting indexes of 100 and up keep dragged cards drawn above the piles' cards.
        int index = myList.Count + 100;
        card.SetIndex(index);
        card.SetGlow(true);
        myList.Add(card);

        if (direct)
            isActive = true;
    }

    public List<Card> GetList()
    {
        return myList;
    }

    public void Scale(bool bigger)
    {
        if (myList.Count == 0)
            return;

        float scale = (bigger) ? 1.05f : 1;

        for (int i = 0; i < myList.Count; i++)
        {
            myList[i].transform.localScale = new Vector3(scale, scale, 1);
        }
    }

    public void RemoveMe(bool cancel)
    {
        isActive = false;
        // The first card's eWhere and iTag still name the source pile, which the cancel branch
        // uses, so the list must not be empty; a STOCK source gets nothing back.
        Card card = myList[0];

        if (cancel)
        {
            switch (card.eWhere)
            {
                case Where.TABLEAU:
                    GameBoard.GetInstance.pileTableau.AddCards(myList, card.iTag);
                    break;
                case Where.STOCK:
                    break;
                case Where.FOUNDATION:
                    GameBoard.GetInstance.pileFoundation.AddCards(myList, card.iTag);
                    break;
                case Where.WASTE:
                    GameBoard.GetInstance.pileWaste.AddNewCards(myList, false);
                    break;
            }
        }
        foreach (Card cd in myList)
        {
            cd.SetGlow(false);
        }
        myList.Clear();
    }
}
