/*
 * Fires adjustEvent once in Awake when the screen is narrower than the reference width-to-height
 * ratio, so listeners can rearrange the UI.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class NewScreenScaler : MonoBehaviour
{
    public UnityEvent adjustEvent = new UnityEvent();

    private void Awake()
    {
        if (IsNewScreens())
        {
            adjustEvent.Invoke();            
        }
    }
    public static bool IsNewScreens()
    {
        // Both sides are rounded to two places: 1080x2340 gives 0.46 < 0.56, which is true;
        // 1080x1920 gives 0.56, which is false.
        return  (float)Math.Round((double)(1f * Screen.width / Screen.height), 2) < (float)Math.Round((double)0.5625f, 2);
    }
}
