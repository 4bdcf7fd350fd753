/*
 * Shows a tile's letter and score on child labels and keeps a touched flag. Initialize must run
 * first: it caches the transform and looks up the "Letter", "ScoreValue" and "Background" children
 * that SetTile later reuses. The Touched flag changes only through StartTouch and StopTouch.
 */
using UnityEngine;

public class GhostTile : MonoBehaviour {
	
	private Transform cachedTransform;
	
	private Tile myTile;
	private UILabel myLetterLabel;
	private UILabel myScoreLabel;
	private UISprite myBackgroundSprite;
	
	private InGameMenu gameMenu;
	
	private bool touched;
	
	public Transform CachedTransform { get { return cachedTransform; } }
	
	public Tile MyTile { get { return myTile; } set { myTile = value; } }
	public UILabel MyLetterLabel { get { return myLetterLabel; } }
	public UILabel MyScoreLabel { get { return myScoreLabel; } }
	public UISprite MyBackgroundSprite { get { return myBackgroundSprite; } }
	
	public bool Touched { get { return touched; } }
	
	public void Initialize(Tile _myTile) {
		cachedTransform = transform;
		
		myTile = _myTile;
		
		// Each child must exist under these exact names for the lookups below to succeed.
		myLetterLabel = cachedTransform.FindChild("Letter").GetComponent<UILabel>();
		myScoreLabel = cachedTransform.FindChild("ScoreValue").GetComponent<UILabel>();
		myBackgroundSprite = cachedTransform.FindChild("Background").GetComponent<UISprite>();
		
		myLetterLabel.text = _myTile.Letter;
		myScoreLabel.text = _myTile.Score.ToString();
        myBackgroundSprite.depth = 4;
	}
	
	public void StartTouch() {
		touched = true;
	}
	
	public void StopTouch() {
		touched = false;	
	}
	
	/// <summary>
	/// Needs Initialize to have run, since the labels are null before then. It updates only the
	/// text and leaves the background depth as Initialize set it.
	/// </summary>
	public void SetTile(Tile _myTile) {
		myTile = _myTile;
		myLetterLabel.text = _myTile.Letter;
		myScoreLabel.text = _myTile.Score.ToString();
	}
}
