/*
 * Assigns the inspector vector, both x and y, to this object's RectTransform anchoredPosition when
 * SetPosition is called.
 */
using UnityEngine;

public class SetAnchoredPositionY : MonoBehaviour
{
    public Vector2 anchoredPosition;

    public void SetPosition()
    {
        (transform as RectTransform).anchoredPosition = anchoredPosition;
    }
}
