/*
 * Holds the four foundation piles as card lists, indexed by each card's iTag. It checks whether a
 * single card may go on a pile, adds and removes cards, and scores and animates the finished
 * piles. The board moves cards through CheckThisCard, AddCards and RemoveLast, and cards call
 * IsLast and GetMyPos when picked or moved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FoundationPile : MonoBehaviour
{
	private List<Card>[] myList;

	void Awake()
	{
		myList = new List<Card> [4];
		for (int i = 0; i < 4; ++i) {
			myList [i] = new List<Card> ();
		}
	}

	// Use this for initialization
	void Start ()
	{
				
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Takes single cards only, and list must hold one. An empty slot takes an Ace; otherwise the
	/// card must share the top card's suit and be one rank higher, e.g. a 5 of hearts accepts the 6
	/// of hearts.
	/// </summary>
	public bool VaildCard(List<Card> list, int index)
	{	
		int iCardCount = list.Count;
		if (iCardCount > 1) {
			return false;
		}
		List<Card> cardList = myList [index];
		int cnt = cardList.Count;
		if (cnt == 0) {
			if (list [0].eValue != Value.ACE) {
				return false;
			}
		} else {
			Card card = cardList [cnt - 1];
			if (card.eValue != list [0].eValue - 1 || card.eSuit != list [0].eSuit) {
				return false;
			}
		}
		return true;
	}

	public void AddCards(List<Card> list, int index, Boolean move = true)
	{
		List<Card> cardList = myList [index];
		int cnt = cardList.Count;
		foreach (Card card in list) {
			// Indexes continue from the pile's current count, so new cards stack above.
			card.SetIndex (cnt, true);
			cardList.Add (card);
			card.SetWhere (Where.FOUNDATION, index);
			if (move)
				card.MoveToMyPos ();
			++cnt;
		}
	}

	public void RemoveLast(int index)
	{
		List<Card> cardList = myList [index];
		int cnt = cardList.Count;
		// Removes only the list entry; the card's own fields are not changed here.
		cardList.RemoveAt (cnt - 1);
	}

	public bool IsLast(Card card)
	{
		List<Card> cardList = myList [card.iTag];
		int cnt = cardList.Count;
		if (cardList.IndexOf (card) == cnt - 1) {
			return true;
		}
		return false;
	}

	public Vector3 GetMyPos(Card card)
	{
		return GameBoard.GetInstance.trFoundation [card.iTag].position;
	}

	public WhereWithIndex CheckThisCard(List<Card> list)
	{
		WhereWithIndex whereWithIndex = new WhereWithIndex (false);
		// Returns the first slot from 0 to 3 that accepts the card; isValid stays false if none
		// does.
		for (int i = 0; i < 4; ++i) {
			if (VaildCard (list, i) == true) {
				whereWithIndex.where = Where.FOUNDATION;
				whereWithIndex.index = i;
				whereWithIndex.isValid = true;
				break;
			}
		}
		return whereWithIndex;
	}

	public int CalculateTimeBonus()
	{
		int bonus = 0;
		for (int i = 0; i < 4; ++i) {
			List<Card> cardList = myList [i];
			for (int j = 0, cnt = cardList.Count; j < cnt; ++j) {
				// Card j scores 100 - min(j,4)*10, giving 100, 90, 80, 70, then 60 each; a full
				// 13-card pile gives 880.
				bonus += 100 - ((j < 5) ? j : 4) * 10;
			}
		}
		return bonus;
	}

	public IEnumerator EndAnimation()
	{
		int index = 0;

		float time = Global.FOUNDATION_TO_STOCK * 2 / 3;
		// Expects every pile to hold 13 cards. Each round takes position 12 - i from piles 3 down
		// to 0 and passes mode 3 - j. Sibling indexes rise from 500, so later cards draw on top.
		for (int i = 0; i < 13; ++i) {
			GameManager.soundManager.PlaySfx (SoundManager.SFX_STOCKTOWASTE, 1);
			for(int j = 3; j > -1; --j) {
				Card card = myList [j] [12 - i];
				card.SetIndex (500 + index, true);
				++index;
				card.StartCoroutine("EndAnimation", 3 - j);
				yield return new WaitForSeconds (0.05f);
			}
			yield return new WaitForSeconds (time);
		}
		GameManager.GetInstance.ShowBonusPopup ();
		yield break;
	}
}
