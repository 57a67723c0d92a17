/*
 * Sets the Play trigger on the Animator attached to the same object whenever Play is called.
 */
using UnityEngine;

public class TableauAnimator : MonoBehaviour
{
    public TableauAnimator() {
    }

    public void Play(Vector3 position) {
    	Debug.Log("PLAY");
        Animator anim = GetComponent<Animator>();
        anim.SetTrigger("Play");
    }
}
