using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the end credits: each title with its names goes to the CreditText in step with the music
/// beat, on Left, Right and Center in turn. After the last one it restarts the music and hands
/// control back, to the menu when opened from there (isInMenu), else to the game over screen, and
/// destroys itself.
/// </summary>
public class CreditController : MonoBehaviour
{
	public bool isInMenu;
	public CreditText creditText;
	/// <summary>
	/// A line "*" makes the next line a title, "-" is a gap, any other line is a name under the
	/// last title.
	/// </summary>
	public TextAsset credits;

	private List<string> _titles;
	private List<List<string>> _names;
	private int _index = -1;
	private bool _shown;

	void Start()
	{
		LoadCredits();
		Settings<BgmSettings>.Subscribe(this);
		ShowNext();
	}

	void OnDestroy()
	{
		Settings<BgmSettings>.Unsubscribe(this);
	}

	void LoadCredits()
	{
		_titles = new List<string>();
		_names = new List<List<string>>();
		bool nextIsTitle = false;
		foreach (string line in credits.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None))
		{
			if (line == "*")
			{
				nextIsTitle = true;
			}
			else if (nextIsTitle)
			{
				_titles.Add(line);
				_names.Add(new List<string>());
				nextIsTitle = false;
			}
			else if (line != "-" && line.Length > 0)
			{
				if (_titles.Count == 0)
				{
					_titles.Add(string.Empty);
					_names.Add(new List<string>());
				}
				_names[_names.Count - 1].Add(line);
			}
		}
	}

	/// <summary>
	/// CreditText types the credit in on beat 2 of every 16 and out on beat 13; once it has been
	/// typed in, the next credit is set on beat 14.
	/// </summary>
	void OnBeat(int beat)
	{
		if (beat % 16 == 2)
		{
			_shown = true;
		}
		else if (beat % 16 == 14 && _shown)
		{
			_shown = false;
			ShowNext();
		}
	}

	void ShowNext()
	{
		_index++;
		if (_index >= _titles.Count)
		{
			HandBack();
			return;
		}

		creditText.SetCredit(_titles[_index], _names[_index].ToArray());
		creditText.SetPosition((CreditTextPosition)(_index % 3));
	}

	void HandBack()
	{
		Settings<BgmSettings>.Unsubscribe(this);
		Settings<MusicSettings>.Instance.StartMusic();

		GameManager game = Settings<GlobalReferenceSettings>.Instance.game;
		if (isInMenu)
		{
			game.RestartMenu();
		}
		else
		{
			game.ReturnToGameOver();
		}
		Destroy(gameObject);
	}
}
