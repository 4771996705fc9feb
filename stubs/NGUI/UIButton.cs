// Stand-in for NGUI's UIButton: a button with its sprite and click delegates.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
	public string normalSprite = "";
	public List<EventDelegate> onClick = new List<EventDelegate>();
}
