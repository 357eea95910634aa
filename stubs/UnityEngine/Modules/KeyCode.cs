// Stand-in for the Unity engine's KeyCode: the keys the game reads, with Unity's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Plus = 43,
		Minus = 45,
		A = 97,
		D = 100,
		E = 101,
		Q = 113,
		S = 115,
		W = 119,
		KeypadMinus = 269,
		KeypadPlus = 270,
		LeftShift = 304
	}
}
