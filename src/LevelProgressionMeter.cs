/*
 * Draws a bar whose width tracks collected pills against the total, both read each frame from the
 * game manager, with text showing either the remaining or the total count. When the count reaches
 * the total, the bar first eases to full width before normal tracking resumes.
 */
using UnityEngine;



public class LevelProgressionMeter : MonoBehaviour
{
    public GameGUIManager gameGUIManager;
    public Quad progressionBarBack;
    public Quad progressionBarForward;
    public TextMesh fragsRemainingText;
    private int _fragsNeeded, _currentFrags, _fragsRemaining;
    public float lerpSpeed = 0.33f;
    public bool countdownFrags;
    private GameManager _gameManager;
    private bool _lerpToEnd;
    private float _baseQuadWidth, _targetQuadWidth;
    
    private void Start()
    {
        _baseQuadWidth = progressionBarBack.size.x;
    }

    private void Update()
    {
        if (_gameManager == null)
        {
            // The first frame that finds no manager only caches it and skips drawing.
            _gameManager = gameGUIManager.gameManager;
            return;
        }
        _currentFrags = _gameManager.currentPills;
        _fragsNeeded = _gameManager.numPills;
        if(!_lerpToEnd && _currentFrags == _fragsNeeded)
        {
            _lerpToEnd = true;
        }

        if (_lerpToEnd)
        {
            // lerp the bar width to its total size if we're doing the lerp to end
            if (!Mathf.Approximately(progressionBarForward.size.x, _baseQuadWidth))
            {
                progressionBarForward.size = new Vector2(Mathf.Lerp(progressionBarForward.size.x, _baseQuadWidth, lerpSpeed),
                                                         progressionBarForward.size.y);
                // nothing else to update while lerping to the end
                return;
            }
            // Once full width is reached, normal tracking resumes in the same frame.
            _lerpToEnd = false;
        }

        // Width is the collected share of the back bar's width from Start: 3 of 10 on a 4-unit bar
        // gives 1.2.
        _targetQuadWidth = ((float) _currentFrags/_fragsNeeded)*_baseQuadWidth;
        progressionBarForward.size = new Vector2(Mathf.Lerp(progressionBarForward.size.x, _targetQuadWidth, lerpSpeed),
                                                 progressionBarForward.size.y);

        _fragsRemaining = _fragsNeeded - _currentFrags;
        if (countdownFrags)
        {
            fragsRemainingText.text = _fragsRemaining.ToString();
        }
        else
        {
            fragsRemainingText.text = _fragsNeeded.ToString();
        }
    }
}
