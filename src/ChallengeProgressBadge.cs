/*
 * Shows a rank by replacing its text mesh's text with the given string.
 */
using UnityEngine;

public class ChallengeProgressBadge : MonoBehaviour
{
	public TextMesh rank;

	public void SetRank(string newText)
	{
		rank.text = newText;
	}
}
