using UnityEngine;

/// <summary>
/// Accessor for a component placed in the scene; it is found, never created.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;

	public static T Instance {
		get {
			if(instance == null) {
				instance = FindObjectOfType(typeof(T)) as T;
			}
			return instance;
		}
	}
}
