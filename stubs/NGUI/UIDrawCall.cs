// Stand-in for NGUI's UIDrawCall: only its clipping enum is used.
public class UIDrawCall
{
	public enum Clipping
	{
		None,
		AlphaClip,
		SoftClip,
		ConstrainButDontClip,
	}
}
