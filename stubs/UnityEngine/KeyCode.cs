// Stand-in for Unity's KeyCode: the keys the game reads.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		Minus = 45,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Equals = 61,
		B = 98,
		E = 101,
		M = 109,
		S = 115,
		T = 116,
		Keypad1 = 257,
	}
}
