/*
 * A popup that can be dismissed: Stop saves its key to PlayerPrefs, hides the content at once, and
 * deactivates the whole object 0.2 seconds later. CanShow stays true only while that key has never
 * been saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TryPopUp : MonoBehaviour
{
    public int freq;
    public string key;
    public bool freqDoube;
    public GameObject content;
    public void Stop()
    {
        PlayerPrefs.SetInt(key, 1);
        content.SetActive(false);
        StartCoroutine(Close());
    }
    IEnumerator Close()
    {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }
    public bool CanShow()
    {
        return !PlayerPrefs.HasKey(key);
    }
}
