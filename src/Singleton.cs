using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance {
		get {
			if(instance == null){
				// Unity's overloaded == treats a destroyed instance as null, so the scene is
				// searched again.
				instance = FindObjectOfType(typeof(T)) as T;
				if(instance == null){
					// Let the user know an instance must exist in the scene.
					Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
				}
			}
			// Otherwise return a reference to the instance.
			return instance; 
		}   
	}
}
