using UnityEngine;
using UnityEngine.UI;

public class AnimScore : MonoBehaviour
{
   public static AnimScore animScore;
    // Start is called before the first frame update
    void Start()
    {
        // The static reference is set before the object hides itself, so other code can reach it
        // while it is inactive.
        animScore = this;
        gameObject.SetActive(false);   
    }
}
