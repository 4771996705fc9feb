using UnityEngine;

/// <summary>
/// Global component singleton. Instance finds the one in the scene, else creates a GameObject named
/// after the type; it registers itself in Awake, survives scene loads and destroys later copies.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
	private static T instance;

	public static T Instance {
		get {
			if(instance == null) {
				instance = FindObjectOfType(typeof(T)) as T;
				if(instance == null) {
					// Awake registers the new component before AddComponent returns.
					new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}

	protected MonoSingleton() {
	}

	void Awake() {
		if(instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}

		instance = (T)this;
		DontDestroyOnLoad(gameObject);
		OnSingletoneCreated();
	}

	void OnDestroy() {
		if((object)instance == (object)this) {
			OnSingletoneWillDelete();
			instance = null;
		}
	}

	protected virtual void OnSingletoneCreated() {
	}

	protected virtual void OnSingletoneWillDelete() {
	}
}
