// Stand-in for NGUI's UIButtonColor: a button's state (normal, hover, pressed, disabled); enabled while the component is.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public State state = State.Normal;

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public void SetState(State state, bool immediate)
	{
		this.state = state;
	}
}
