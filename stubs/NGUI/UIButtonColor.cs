// Stand-in for NGUI's UIButtonColor: a button's state (normal, hover, pressed, disabled).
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

	public bool isEnabled
	{
		get { return enabled && state != State.Disabled; }
		set { SetState(value ? State.Normal : State.Disabled, true); }
	}

	public void SetState(State state, bool immediate)
	{
		this.state = state;
	}
}
