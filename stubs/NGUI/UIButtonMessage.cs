// Stand-in for NGUI's UIButtonMessage: on a click, sends functionName to target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
}
