// Stand-in for NGUI's NGUITools: helpers for adding children and widgets and reading activation.
using UnityEngine;

public static class NGUITools
{
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if(go != null)
			go.SetActive(state);
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab == null ? new GameObject() : (GameObject)Object.Instantiate(prefab);
		if(parent != null) {
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		GameObject child = AddChild(go, null);
		child.name = typeof(T).Name;
		return child.AddComponent<T>();
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : go.GetComponentInParent<T>();
	}
}
