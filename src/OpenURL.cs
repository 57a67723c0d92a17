/*
 * Passes the given URL straight to Application.OpenURL for UI events to call.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    public void Open(string url)
    {
        Application.OpenURL(url);
    }
}
