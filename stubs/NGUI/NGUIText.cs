// Stand-in for NGUI's NGUIText: only its symbol style enum is used.
public static class NGUIText
{
	public enum SymbolStyle
	{
		None,
		Normal,
		Colored,
	}
}
