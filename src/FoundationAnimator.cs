/*
 * Sets the Animator bool named after the suit, then fires the Play trigger.
 */
using UnityEngine;

public class FoundationAnimator : MonoBehaviour
{
    public void Play(Suit suit)
    {
        var anim = GetComponent<Animator>();
        Debug.Log(suit.ToString());
        anim.SetBool(suit.ToString(), true);
        anim.SetTrigger("Play");
    }
}
