/// <summary>
/// The encoding of the dictionary files. Each word gets its own key, chosen from the word itself;
/// the stored token is the key's character (a lower-case letter) followed by the word with every
/// letter A-Z replaced under that key. The substitution works letter by letter, so the token
/// keeps the word's letter order and a letter scrambled with the same key is found inside it.
/// </summary>
public class LetrzScrambler
{
	/// <summary>
	/// A per-word key: the offset into the substitution alphabet, 0 to 25.
	/// </summary>
	public class Key
	{
		private int offset;

		public Key(int _offset)
		{
			offset = _offset;
		}

		public int Offset
		{
			get { return offset; }
		}

		/// <summary>
		/// The lower-case character a token starts with; it never matches a scrambled upper-case
		/// letter.
		/// </summary>
		public char Character
		{
			get { return (char)('a' + offset); }
		}
	}

	/// <summary>
	/// A fixed shuffle of A-Z; key k maps the letter at index i to ALPHABET[(i + k) % 26].
	/// </summary>
	private const string ALPHABET = "QJXDMWAUKEGSZOBNTYHRVCLFIP";

	private static LetrzScrambler scrambler;

	/// <summary>
	/// Made on first use, so it is there before any script asks for it.
	/// </summary>
	public static LetrzScrambler instance
	{
		get
		{
			if (scrambler == null)
			{
				scrambler = new LetrzScrambler();
			}
			return scrambler;
		}
	}

	/// <summary>
	/// Separates the tokens in a dictionary file; tokens hold letters only.
	/// </summary>
	public string delimiter = "\n";

	/// <summary>
	/// Scrambles a whole word under the key its letters give, with the key character in front.
	/// The same word always gives the same token.
	/// </summary>
	public string Scramble(string word)
	{
		int hash = 7;
		foreach (char c in word)
		{
			hash = (hash * 31 + c) % 26;
		}

		Key key = new Key(hash);
		return key.Character + Scramble(key, word);
	}

	/// <summary>
	/// Reads a stored token back to the word.
	/// </summary>
	public string Unscramble(string word)
	{
		return Unscramble(GetKey(word), word);
	}

	/// <summary>
	/// The key of a stored token, read from its first character.
	/// </summary>
	public Key GetKey(string token)
	{
		return new Key(string.IsNullOrEmpty(token) ? 0 : (token[0] - 'a' + 26) % 26);
	}

	/// <summary>
	/// Replaces each letter A-Z of the text under the key; no key character is added, so a single
	/// letter can be searched for inside a token. Other characters stay as they are.
	/// </summary>
	public string Scramble(Key key, string letters)
	{
		char[] chars = letters.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] >= 'A' && chars[i] <= 'Z')
			{
				chars[i] = ALPHABET[(chars[i] - 'A' + key.Offset) % 26];
			}
		}
		return new string(chars);
	}

	/// <summary>
	/// Turns a stored token (key character first) back into its word.
	/// </summary>
	public string Unscramble(Key key, string token)
	{
		char[] chars = token.Length > 0 ? token.Substring(1).ToCharArray() : new char[0];
		for (int i = 0; i < chars.Length; i++)
		{
			int index = ALPHABET.IndexOf(chars[i]);
			if (index != -1)
			{
				chars[i] = (char)('A' + (index - key.Offset + 26) % 26);
			}
		}
		return new string(chars);
	}
}
