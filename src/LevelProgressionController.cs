/*
 * Shows level progress as a fill bar with a marker line at its top and a number on each side.
 * SetLerpTarget sets the target fill height, the count text and which of two flash quads lights
 * up; Update then eases the fill toward that height and fades both flash quads. Flash pulses the
 * fill and line up to full opacity and back down, then clears the text and resets the bar to
 * empty.
 */
using UnityEngine;
using System.Collections;

public class LevelProgressionController : MonoBehaviour
{
    public Transform fillMaxHeight;
    public Transform fillMinHeight;
    public Transform levelProgressionLine;
    public TextMesh levelProgressionTextLeft, levelProgressionTextRight;
    public Quad levelProgressionFill;
    public float progressionFillMinAlpha = 15;
    public Quad flash, flashWhite;
    public float lerpSpeed;
    public float flashInTime; public float flashOutTime;
    private float _lerpTarget;
    private Transform _fillTransform;
    private float _flashAlphaMax;
    private QuadColorChanger _flashChanger, _flashChangerWhite;
    private Quad _levelProgressionLineQuad;

    private void Start()
    {
        _fillTransform = levelProgressionFill.transform;
        _flashChanger = flash.GetComponent<QuadColorChanger>();
        _flashChangerWhite = flashWhite.GetComponent<QuadColorChanger>();
        // Must be read before ResetDisplay, whose SetLerpTarget call sets this alpha back to the
        // value captured here.
        _flashAlphaMax = _flashChanger.overrideAlpha;
        ResetDisplay();
    }

    private void Update()
    {
        // Eases the height a fixed fraction per frame toward the target and keeps the line sitting
        // on top of the fill.
        levelProgressionFill.size = new Vector2(levelProgressionFill.size.x, Mathf.Lerp(levelProgressionFill.size.y, _lerpTarget, lerpSpeed));
        levelProgressionLine.position = _fillTransform.position + (Vector3.up * levelProgressionFill.size.y);
        if (_flashChanger.overrideAlpha > 0)
        {
            // Each flash quad loses lerpSpeed/2 alpha per frame until it reaches zero: with
            // lerpSpeed 0.1, a full alpha of 1 fades in 20 frames.
            _flashChanger.SetAlpha(_flashChanger.overrideAlpha - (lerpSpeed /2));
        }
        if (_flashChangerWhite.overrideAlpha > 0)
        {
            _flashChangerWhite.SetAlpha(_flashChangerWhite.overrideAlpha - (lerpSpeed / 2));
        }
    }

    public void SetLerpTarget(int currentFragNum, int totalFragNum, bool colorized)
    {
        // The target is the fraction done times the bar's full span: 3 of 12 fragments with a span
        // of 4 units gives 1.
        _lerpTarget = (fillMaxHeight.position.y - fillMinHeight.position.y) * ((float)currentFragNum / totalFragNum);
        // Zero fragments show blank text rather than 0.
        string numText = currentFragNum > 0 ? currentFragNum.ToString() : string.Empty;
        levelProgressionTextLeft.text = levelProgressionTextRight.text = numText;
        if (colorized)
        {
            _flashChanger.SetAlpha(_flashAlphaMax);
            _flashChangerWhite.SetAlpha(0);
        }
        else
        {
            _flashChangerWhite.SetAlpha(_flashAlphaMax);
            _flashChanger.SetAlpha(0);
        }
    }

    public void Flash()
    {
        if (!levelProgressionFill.gameObject.activeSelf)
        {
            return;
        }
        StartCoroutine(FlashCoroutine());
    }

    public IEnumerator FlashCoroutine()
    {
        Color alphaColor = Color.white;
        float timer = 0;

        while (timer < flashInTime)
        {
            alphaColor = 
            new Color(levelProgressionFill.color.r, levelProgressionFill.color.g, levelProgressionFill.color.b, Mathf.Lerp(levelProgressionFill.color.a, 1, lerpSpeed));
            levelProgressionFill.color = levelProgressionLineQuad.color = Color.Lerp(levelProgressionFill.color, alphaColor, lerpSpeed);
            yield return 0;
            timer += Time.deltaTime;
        }

        timer = 0;
        ResetText();

        while (timer < flashOutTime)
        {
            alphaColor =
            new Color(levelProgressionFill.color.r, levelProgressionFill.color.g, levelProgressionFill.color.b, Mathf.Lerp(levelProgressionFill.color.a, 0, lerpSpeed));
            levelProgressionFill.color = levelProgressionLineQuad.color = Color.Lerp(levelProgressionFill.color, alphaColor, lerpSpeed);
            yield return 0;
            timer += Time.deltaTime;
        }

        ResetDisplay();
    }

    public void ResetDisplay()
    {
        ResetProgressionFillAlpha();
        ResetLine();
    }

    public void ResetText()
    {
        levelProgressionTextRight.text = levelProgressionTextLeft.text = string.Empty;
    }

    public void ResetLine()
    {
        // Resetting through SetLerpTarget also blanks the text and lights the coloured flash quad
        // to full, including at Start.
        SetLerpTarget(0, 1, true);
        // Snaps the height to zero instead of easing, so the bar empties at once.
        levelProgressionFill.size = new Vector2(levelProgressionFill.size.x, 0.0f);
        levelProgressionLine.position = _fillTransform.position + (Vector3.up * levelProgressionFill.size.y);
    }

    public void ResetProgressionFillAlpha()
    {
        levelProgressionFill.color =
            new Color(levelProgressionFill.color.r, levelProgressionFill.color.g, levelProgressionFill.color.b,
                      progressionFillMinAlpha / 255);
        levelProgressionLineQuad.color =
            new Color(levelProgressionFill.color.r, levelProgressionFill.color.g, levelProgressionFill.color.b, 1);
    }

    public Quad levelProgressionLineQuad
    {
        get
        {
            if (_levelProgressionLineQuad == null)
            {
                _levelProgressionLineQuad = levelProgressionLine.GetComponent<Quad>();
            }
            return _levelProgressionLineQuad;
        }
    }
}
