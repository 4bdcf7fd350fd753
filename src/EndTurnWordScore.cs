/*
 * Fills in the end-of-turn panel that shows the word played and the points it earned. A normal
 * round writes the word and score into the owner labels and clears the rival labels. An equalizing
 * round first maps the owner and rival slots onto the on-screen objects from the viewer's side. It
 * then colors each side as played first, played second or did not play, based on whoPlayed. When
 * both sides played, a LineAnimation is attached to the second player's line; HandleComplete and
 * Clear act on that stored animation.
 */
using UnityEngine;

public class EndTurnWordScore : MonoBehaviour
{
    [SerializeField]
    private UILabel ownerWordObject;
    [SerializeField]
    private UILabel rivalWordObject;
    [SerializeField]
    private UILabel ownerScoreObject;
    [SerializeField]
    private UILabel rivalScoreObject;
    [SerializeField]
    private Transform ownerLineObject;
    [SerializeField]
    private Transform rivalLineObject;
    [SerializeField]
    private Color playedFirstColor;
    [SerializeField]
    private Color playedSecondColor;
    [SerializeField]
    private Color didNotPlayColor;

    /// <summary>
    /// Working aliases set only in equalizing rounds: when isOwner is false they point at the
    /// rival-side objects, so "owner" here means the player who owns this view.
    /// </summary>
    private UILabel ownerWord;
    private UILabel ownerScore;
    private Transform ownerLine;

    private UILabel rivalWord;
    private UILabel rivalScore;
    private Transform rivalLine;

    /// <summary>
    /// LineAnimation component added at runtime by PlayedFirst; it is the only one HandleComplete
    /// and Clear reach.
    /// </summary>
    private LineAnimation line;

    private string word;
    private int score;
    private int secondPlayedScore;
    /// <summary>
    /// Set to 1 only in the equalizing branch, which is the only path that calls PlayedFirst, so
    /// the first score is shown unchanged (for example 37 × 1 rounds to "37").
    /// </summary>
    private float multiplier;

    public void Initialize(int whoPlayed, string _word, int _score, int _secondPlayedScore, bool equalizingRound, bool isOwner, bool playSound)
    {
        // The word is lowercased once, and both sides show this same form.
        word = _word.ToLower();
        score = _score;

        if (!equalizingRound)
        {
            ownerWordObject.text = word;
            ownerScoreObject.text = score.ToString();
            rivalWordObject.text = string.Empty;
            rivalScoreObject.text = string.Empty;

            if (playSound)
                AudioManager.Instance.Play("POINTS_COUNT_SINGLE", false, 0f);
        }
        else
        {
            multiplier = 1;
            secondPlayedScore = _secondPlayedScore;

            // Swap every label and line at once so the whoPlayed cases below can be written from
            // the owner's point of view whatever isOwner is.
            ownerWord = isOwner ? ownerWordObject : rivalWordObject;
            rivalWord = isOwner ? rivalWordObject : ownerWordObject;
            ownerScore = isOwner ? ownerScoreObject : rivalScoreObject;
            rivalScore = isOwner ? rivalScoreObject : ownerScoreObject;
            ownerLine = isOwner ? ownerLineObject : rivalLineObject;
            rivalLine = isOwner ? rivalLineObject : ownerLineObject;

            ownerWord.text = word;
            rivalWord.text = word;

            // 0 and 1 mean only the owner or only the rival played. 2 and 3 mean both played, with
            // the owner or the rival first. Any other value leaves the colors and scores as they
            // were.
            switch (whoPlayed)
            {
                case 0:
                    PlayedFirst(ownerWord, ownerScore);
                    DidNotPlay(rivalWord, rivalScore);
                    break;
                case 1:
                    PlayedFirst(rivalWord, rivalScore);
                    DidNotPlay(ownerWord, ownerScore);
                    break;
                case 2:
                    // The line passed in belongs to the side that played second, so the animation
                    // is drawn across that side's label.
                    PlayedFirst(ownerWord, ownerScore, rivalLine);
                    PlayedSecond(rivalWord, rivalScore);
                    break;
                case 3:
                    PlayedFirst(rivalWord, rivalScore, ownerLine);
                    PlayedSecond(ownerWord, ownerScore);
                    break;
            }

            if (playSound)
                AudioManager.Instance.Play("POINTS_COUNT_SINGLE", false, (whoPlayed == 0 || whoPlayed == 2) ? 0 : Constants.END_TURN_POINT_PITCH);
        }
    }

    private void PlayedFirst(UILabel _word, UILabel _score, Transform _line = null)
    {
        _score.text = Mathf.RoundToInt(score * multiplier).ToString();
        _score.color = playedFirstColor;
        _word.color = playedFirstColor;

        if (_line != null)
        {
            _line.gameObject.SetActive(true);
            line = _line.gameObject.AddComponent<LineAnimation>();
            // The line width is the label's printed text width scaled by the label's x scale, plus
            // 20. For example, a printed width of 5 at scale 30 gives 150 + 20 = 170.
            line.Initialize(((_word.font.CalculatePrintedSize(_word.text, false, UIFont.SymbolStyle.None).x * _word.transform.localScale.x) + 20), _line, Constants.END_TURN_LINE_DELAY);
        }
    }

    public void HandleComplete()
    {
        // Does nothing in normal rounds or when only one side played, because no line was created
        // then.
        if (line != null)
            line.HandleComplete(false);
    }

    private void PlayedSecond(UILabel _word, UILabel _score)
    {
        _score.text = secondPlayedScore.ToString();
        _score.color = playedSecondColor;
        _word.color = playedSecondColor;
    }

    private void DidNotPlay(UILabel _word, UILabel _score)
    {
        _score.text = string.Empty;
        _score.color = didNotPlayColor;
        _word.color = didNotPlayColor;
    }

    /// <summary>
    /// Drops the slot aliases and ends and destroys the runtime line animation. Label texts, colors
    /// and the line object's active state are left as they are.
    /// </summary>
    public void Clear()
    {
        ownerWord = null;
        ownerScore = null;

        rivalWord = null;
        rivalScore = null;

        ownerLine = null;
        rivalLine = null;

        if (line != null)
        {
            line.HandleComplete(false);
            Destroy(line);
        }

        line = null;
    }
}
