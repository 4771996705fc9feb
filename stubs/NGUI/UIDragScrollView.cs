// Stand-in for NGUI's UIDragScrollView: lets a child drag its scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
