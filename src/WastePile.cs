/*
 * Keeps the waste cards in arrival order and lays them out in three visible slots, newest last.
 * AddNewCards appends cards and restarts the Reposition coroutine, which gives each card a slot
 * and animates it there. RemoveLast and PassToStock stop that coroutine before changing the list,
 * since a foreach that is still running over a modified list would throw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class WastePile : MonoBehaviour
{
    private List<Card> myList;

    // Use this for initialization
    private void Awake()
    {
        myList = new List<Card>();
    }
    // Use this for initialization
    private void Start()
    {

    }
    // Update is called once per frame
    private void Update()
    {

    }

    // ADD NEW CARDS
    public void AddNewCards(List<Card> list, bool fromStock = false)
    {
        int cnt = list.Count;
        int start = myList.Count;
        foreach (Card card in list)
        {
            myList.Add(card);

            card.SetIndex(start);
            start++;
            card.isToMyPos = false;
        }
        StopCoroutine("Reposition");
        StartCoroutine("Reposition");
    }
    private IEnumerator Reposition()
    {
        // When more than three cards are present, slots start below zero so the last three land in
        // slots 0 to 2: with five cards the slots run -2, -1, 0, 1, 2; with three or fewer cards
        // the start is raised to 0.
        int cnt = 3 - myList.Count;

        if (cnt > 0)
            cnt = 0;
        foreach (Card card in myList)
        {
            if (card.eWhere == Where.STOCK)
            {
                // Cards arriving from the stock play a sound and are paced 0.1 s apart.
                GameManager.soundManager.PlaySfx(SoundManager.SFX_STOCKTOWASTE);

                card.SetWhere(Where.WASTE, cnt);
                card.MoveToMyPos(true);
                cnt++;
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                card.SetWhere(Where.WASTE, cnt);
                card.MoveToMyPos();
                cnt++;
                // Other cards add a delay only when isToMyPos is still false after the move call.
                if (!card.isToMyPos)
                    yield return new WaitForSeconds(0.1f);
            }
        }
    }
    public Vector3 GetMyPos(Card card)
    {
        int idx = card.iTag;
        // Negative slots from Reposition collapse onto slot 0, stacking older cards under the
        // leftmost visible one.
        if (idx < 0)
            idx = 0;
        Vector3 pos = GameBoard.GetInstance.trWaste[idx].position;
        return pos;
    }
    public bool IsEmpty()
    {
        if (myList.Count == 0)
            return true;
        return false;
    }
    public void RemoveLast()
    {
        int cnt = myList.Count;
        StopCoroutine("Reposition");
        if (cnt > 0)
            myList.RemoveAt(cnt - 1);
    }
    /// <summary>
    /// Hands back every card in order and empties the pile; returns null rather than an empty list
    /// when there is nothing to pass.
    /// </summary>
    public List<Card> PassToStock()
    {
        int cnt = myList.Count;
        StopCoroutine("Reposition");
        if (cnt > 0)
        {
            List<Card> temp = new List<Card>();
            foreach (Card card in myList)
                temp.Add(card);
            myList.Clear();

            return temp;
        }
        return null;
    }
    public bool IsLast(Card card)
    {
        List<Card> cards = myList;
        int count = cards.Count;
        int idx = cards.IndexOf(card);

        if (idx == count - 1)
            return true;
        //no
        return false;
    }
}
