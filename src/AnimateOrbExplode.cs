using UnityEngine;

/// <summary>
/// Burst of a life orb: over duration the object grows to endScale times its size while its
/// material fades out. PlayBackwards runs the same burst in reverse.
/// </summary>
public class AnimateOrbExplode : MonoBehaviour
{
	public float duration = 0.5f;
	public float endScale = 2f;

	private Vector3 _startScale;
	private float _progress;
	private bool _isPlaying;
	private bool _isPlayingBackwards;

	void Awake()
	{
		_startScale = transform.localScale;
	}

	public bool isPlaying
	{
		get { return _isPlaying; }
	}

	public bool isPlayingBackwards
	{
		get { return _isPlayingBackwards; }
	}

	public void Play()
	{
		_progress = 0f;
		_isPlaying = true;
		_isPlayingBackwards = false;
		renderer.enabled = true;
		Show();
	}

	public void PlayBackwards()
	{
		_progress = 1f;
		_isPlayingBackwards = true;
		_isPlaying = false;
		renderer.enabled = true;
		Show();
	}

	void Update()
	{
		if (_isPlaying)
		{
			_progress += Time.deltaTime / duration;
			if (_progress >= 1f)
			{
				_progress = 1f;
				_isPlaying = false;
			}
			Show();
		}
		else if (_isPlayingBackwards)
		{
			_progress -= Time.deltaTime / duration;
			if (_progress <= 0f)
			{
				_progress = 0f;
				_isPlayingBackwards = false;
			}
			Show();
		}
	}

	private void Show()
	{
		transform.localScale = _startScale * Mathf.Lerp(1f, endScale, _progress);
		Color c = renderer.material.color;
		c.a = 1f - _progress;
		renderer.material.color = c;
	}
}
