// Stand-in for NGUI's UICamera: sends clicks and presses to the UI object under the pointer, as NGUI does:
// OnPress(true), OnPress(false), then OnClick to the object's scripts, and its listeners and button delegates.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	public static GameObject currentTouch;

	public static bool IsHighlighted(GameObject go)
	{
		return hoveredObject == go;
	}

	/// <summary>Presses and releases the pointer on the object, as a tap on it would.</summary>
	public static void Click(GameObject go)
	{
		if(go == null || !go.activeInHierarchy)
			return;
		Collider collider = go.GetComponent<Collider>();
		if(collider != null && !collider.enabled)
			return;
		hoveredObject = go;
		currentTouch = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		currentTouch = null;
	}
}
