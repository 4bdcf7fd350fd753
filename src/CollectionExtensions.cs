using System.Collections.Generic;

namespace System.UnityExtensions
{
	/// <summary>
	/// Formatting helpers for the game's collections.
	/// </summary>
	public static class CollectionExtensions
	{
		/// <summary>
		/// The values joined by the separator; for example "AAP\nNOOT".
		/// </summary>
		public static string Formatted<T>(this CustomHashSet<T> set, char separator)
		{
			return string.Join(separator.ToString(), set.GetValues());
		}
	}
}
