// Stand-in for NGUI's UIPopupList: a drop-down list; choosing a new value runs onChange with UIPopupList.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string selection;

	public string value
	{
		get { return selection; }
		set
		{
			if(selection == value)
				return;
			selection = value;
			if(value == null)
				return;
			UIPopupList before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}
