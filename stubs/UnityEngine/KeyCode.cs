// Stand-in for part of the Unity engine: the KeyCode enumeration (Unity's values for the keys the game reads).
namespace UnityEngine
{
	public enum KeyCode
	{
		Backspace = 8, Return = 13, Escape = 27,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}
}
