// Stand-in for NGUI's UIToggle: a checkbox or radio button. Before its Start, setting value sets startsActive; Start
// applies startsActive. Turning one on turns off the others of its group (a group's toggle is not turned off alone);
// each change runs onChange with UIToggle.current set. A click flips it.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool isActive;
	bool started;

	public bool value
	{
		get { return started ? isActive : startsActive; }
		set
		{
			if(!started)
				startsActive = value;
			else if(group == 0 || value)
				Set(value);
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		isActive = !startsActive;
		started = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if(enabled)
			value = !value;
	}

	void Set(bool state)
	{
		if(isActive == state)
			return;
		if(group != 0 && state) {
			list.RemoveAll(t => t == null);
			foreach(UIToggle t in new List<UIToggle>(list)) {
				if(t != this && t.group == group)
					t.Set(false);
			}
		}
		isActive = state;
		if(current == null) {
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}
