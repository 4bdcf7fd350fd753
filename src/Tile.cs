/*
 * One keyboard tile: its key, the letter it shows, and a score that starts at 1 until
 * TileData.UpdateScore writes the current dictionary's value.
 */
using UnityEngine;

public class Tile {
	private TileData.TileNames tileID;
	public TileData.TileNames TileID {
		get { return tileID; }
	}
	private string letter = string.Empty;
	public string Letter {
		get { return letter; }
	}
	private int score = 1;
	public int Score {
		get { return score; }
		set { score = value; }
	}

	public Tile(TileData.TileNames _id, string _letter) {
		tileID = _id;
		letter = _letter;
	}
}
