using UnityEngine;

/// <summary>
/// One of the last played words shown beside the board: the word and its score.
/// </summary>
public class InGameWord : MonoBehaviour
{
	private Transform cachedTransform;
	private UILabel wordLabel;
	private UILabel scoreLabel;

	public Transform CachedTransform { get { return cachedTransform; } }
	public UILabel WordLabel { get { return wordLabel; } }

	/// <summary>
	/// Places the word under the parent, empty; it needs the children Word and Score.
	/// </summary>
	public void Initialize(Transform parent)
	{
		cachedTransform = transform;
		cachedTransform.parent = parent;
		cachedTransform.localPosition = Vector3.zero;
		cachedTransform.localScale = Vector3.one;

		wordLabel = cachedTransform.FindChild("Word").GetComponent<UILabel>();
		scoreLabel = cachedTransform.FindChild("Score").GetComponent<UILabel>();

		Clear();
	}

	public void UpdateLabel(string word, int score)
	{
		wordLabel.text = word;
		scoreLabel.text = score.ToString();
	}

	public void Clear()
	{
		wordLabel.text = string.Empty;
		scoreLabel.text = string.Empty;
	}
}
