/*
 * Static registry of tile layouts per keyboard type and of tile scores per dictionary. Tiles and
 * KeysPerRow resolve through Options.KeyboardType on each access, so changing that option switches
 * layouts without any rebuild. Initialize must run once first: it loads every score file and every
 * keyboard, then caches the highest tile score. UpdateScore copies a dictionary's scores onto the
 * current tiles. GetWeightedRandomTile uses the cached maximum to favour low-scoring tiles.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileData {
#region TILE NAME (KEY)
	/// <summary>
	/// Letters in QWERTY row order, each prefixed with '_'. TileScoreData adds the same prefix to
	/// the keys it reads from score files.
	/// </summary>
	public enum TileNames {
		_Q,
		_W,
		_E,
		_R,
		_T,
		_Y,
		_U,
		_I,
		_O,
		_P,

		_A,
		_S,
		_D,
		_F,
		_G,
		_H,
		_J,
		_K,
		_L,

		_Z,
		_X,
		_C,
		_V,
		_B,
		_N,
		_M
	}
#endregion

	private static Dictionary<KeyboardData.KeyboardTypes, KeyboardData> keyboardData = new Dictionary<KeyboardData.KeyboardTypes, KeyboardData>();
	/// <summary>
	/// Logs an error and returns null when no layout exists for the current keyboard type.
	/// </summary>
	public static List<Tile> Tiles {
		get { 
			if(keyboardData.ContainsKey(Options.KeyboardType))
				return keyboardData[Options.KeyboardType].Tiles;
			Debug.LogError("Couldn't find keyboard with ID: "+Options.KeyboardType);
			return null;
		}
	}
	public static int[] KeysPerRow {
		get {
			if(keyboardData.ContainsKey(Options.KeyboardType))
				return keyboardData[Options.KeyboardType].KeysPerRow;
			Debug.LogError("Couldn't find keyboard with ID: "+Options.KeyboardType);
			return null;
		}
	}

	private static Dictionary<WordDictionaryData.Dictionaries, TileScoreData> tileScoreData = new Dictionary<WordDictionaryData.Dictionaries, TileScoreData>();
	public static Dictionary<WordDictionaryData.Dictionaries, TileScoreData> TileScoreData {
		get { return tileScoreData; }
	}

	/// <summary>
	/// Maximum score over the current tiles, recomputed only by Initialize and UpdateScore.
	/// </summary>
	private static int highestTileScore = 0;

	
	public static void Initialize() {
		// Save all dictionary score data
		foreach(WordDictionaryData.Dictionaries dictionary in System.Enum.GetValues(typeof(WordDictionaryData.Dictionaries)))
			tileScoreData.Add(dictionary, new TileScoreData(dictionary));

		// Save all keyboard data
		foreach(KeyboardData.KeyboardTypes keyboardType in System.Enum.GetValues(typeof(KeyboardData.KeyboardTypes)))
			keyboardData.Add(keyboardType, new KeyboardData(keyboardType));


		// Find max tile score
		FindHighestTileScore();
	}

	/// <summary>
	/// Only the tiles of the current keyboard get new scores. The ScoreEntries indexer throws if a
	/// tile id is missing from the dictionary's score file.
	/// </summary>
	public static void UpdateScore(WordDictionaryData.Dictionaries dictionary) {
		TileScoreData data = tileScoreData[dictionary];
		if(data != null) {
			// Update tile score
			foreach(Tile tile in Tiles)
				tile.Score = data.ScoreEntries[tile.TileID];
		}

		// Find max tile score
		FindHighestTileScore();
	}

	public static Tile GetTileFromID(TileData.TileNames id) {
		foreach(Tile tile in Tiles)
			if(tile.TileID == id)
				return tile;
		return null;
	}


	private static void FindHighestTileScore() {
		highestTileScore = 0;
		for(int i = 0; i < Tiles.Count; i++)
			if(Tiles[i].Score > highestTileScore)
				highestTileScore = Tiles[i].Score;
	}

	/// <summary>
	/// Weight is highestTileScore + 1 - score. With a maximum of 10, a 1-point tile is added 10
	/// times and a 10-point tile once, so the cheap tile is ten times as likely. The integer
	/// Random.Range excludes its upper bound, so the index always stays inside the list.
	/// </summary>
	public static Tile GetWeightedRandomTile() {
		List<Tile> weightedTiles = new List<Tile>();

		// Create a "weighted" list of tiles - add every tile (HighestTileScore+1-TileScore) number of times.
		for(int i = 0; i < Tiles.Count; i++) {
			int tileScoreWeight = (highestTileScore+1)-Tiles[i].Score;
			for(int j = 0; j < tileScoreWeight; j++)
				weightedTiles.Add(Tiles[i]);
		}

		// Return a random tile from the weighted tiles list
		return weightedTiles[Random.Range(0,weightedTiles.Count)];
	}
}
