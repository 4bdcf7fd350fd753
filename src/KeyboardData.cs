/*
 * Builds an on-screen letter keyboard for the chosen layout. The layout is a flat list of letter
 * tiles in reading order, top row first, plus the number of keys on each row. KeysPerRow tells how
 * many of those tiles fall on each row from top to bottom, so the two together describe the
 * layout.
 */
using System.Collections.Generic;

public class KeyboardData
{
	public enum KeyboardTypes {
		QWERTY,
		AZERTY
	}

	/// <summary>
	/// The row lengths must add up to the tile count; both layouts give 26.
	/// </summary>
	int[] keysPerRow;
	List<Tile> tiles = new List<Tile>();

	/// <summary>
	/// Only QWERTY and AZERTY set the fields. Any other value leaves keysPerRow null and tiles as
	/// an empty list.
	/// </summary>
	public KeyboardData(KeyboardTypes _keyboardType) {
	switch(_keyboardType) {
		case KeyboardTypes.QWERTY :
				// 10 + 9 + 7 = 26: the first ten tiles, Q to P, form the top row, A to L the
				// second row and Z to M the last.
				keysPerRow = new int[]{10, 9, 7};
				tiles = new List<Tile>(){
					new Tile(TileData.TileNames._Q, "Q"),
					new Tile(TileData.TileNames._W, "W"),
					new Tile(TileData.TileNames._E, "E"),
					new Tile(TileData.TileNames._R, "R"),
					new Tile(TileData.TileNames._T, "T"),
					new Tile(TileData.TileNames._Y, "Y"),
					new Tile(TileData.TileNames._U, "U"),
					new Tile(TileData.TileNames._I, "I"),
					new Tile(TileData.TileNames._O, "O"),
					new Tile(TileData.TileNames._P, "P"),
					new Tile(TileData.TileNames._A, "A"),
					new Tile(TileData.TileNames._S, "S"),
					new Tile(TileData.TileNames._D, "D"),
					new Tile(TileData.TileNames._F, "F"),
					new Tile(TileData.TileNames._G, "G"),
					new Tile(TileData.TileNames._H, "H"),
					new Tile(TileData.TileNames._J, "J"),
					new Tile(TileData.TileNames._K, "K"),
					new Tile(TileData.TileNames._L, "L"),
					new Tile(TileData.TileNames._Z, "Z"),
					new Tile(TileData.TileNames._X, "X"),
					new Tile(TileData.TileNames._C, "C"),
					new Tile(TileData.TileNames._V, "V"),
					new Tile(TileData.TileNames._B, "B"),
					new Tile(TileData.TileNames._N, "N"),
					new Tile(TileData.TileNames._M, "M")
				};
			break;
		case KeyboardTypes.AZERTY :
			// 10 + 10 + 6 = 26: A to P go on top, Q to M in the middle and W to N at the bottom.
			keysPerRow = new int[]{10, 10, 6};
			tiles = new List<Tile>(){
				new Tile(TileData.TileNames._A, "A"),
				new Tile(TileData.TileNames._Z, "Z"),
				new Tile(TileData.TileNames._E, "E"),
				new Tile(TileData.TileNames._R, "R"),
				new Tile(TileData.TileNames._T, "T"),
				new Tile(TileData.TileNames._Y, "Y"),
				new Tile(TileData.TileNames._U, "U"),
				new Tile(TileData.TileNames._I, "I"),
				new Tile(TileData.TileNames._O, "O"),
				new Tile(TileData.TileNames._P, "P"),
				new Tile(TileData.TileNames._Q, "Q"),
				new Tile(TileData.TileNames._S, "S"),
				new Tile(TileData.TileNames._D, "D"),
				new Tile(TileData.TileNames._F, "F"),
				new Tile(TileData.TileNames._G, "G"),
				new Tile(TileData.TileNames._H, "H"),
				new Tile(TileData.TileNames._J, "J"),
				new Tile(TileData.TileNames._K, "K"),
				new Tile(TileData.TileNames._L, "L"),
				new Tile(TileData.TileNames._M, "M"),
				new Tile(TileData.TileNames._W, "W"),
				new Tile(TileData.TileNames._X, "X"),
				new Tile(TileData.TileNames._C, "C"),
				new Tile(TileData.TileNames._V, "V"),
				new Tile(TileData.TileNames._B, "B"),
				new Tile(TileData.TileNames._N, "N")
			};
			break;
		}
	}

	/// <summary>
	/// Returns the live list, so changes made by a caller alter this keyboard.
	/// </summary>
	public List<Tile> Tiles {
		get {
			return tiles;
		}
	}

	public int[] KeysPerRow {
		get {
			return keysPerRow;
		}
	}
}
