// Stand-in for NGUI's UIButton: a button with its sprite; a click runs its onClick delegates while it is enabled.
// Enabling or disabling it switches its collider (and its state), so a disabled button takes no clicks.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public string normalSprite = "";
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public override bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return enabled && (col == null || col.enabled);
		}
		set
		{
			if(isEnabled == value)
				return;
			Collider col = GetComponent<Collider>();
			if(col != null) {
				col.enabled = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
			else {
				enabled = value;
			}
		}
	}

	void OnClick()
	{
		if(isEnabled)
			EventDelegate.Execute(onClick);
	}
}
