// Stand-in for NGUI's UIDragScrollView: lets its object drag a scroll view, by default the one it sits in.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if(scrollView == null)
			scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}
}
