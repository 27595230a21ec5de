using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Debug = VS.Debug;

/// <summary>
/// Builds hidden letter objects for a title and a name, then flies them into two centred rows on
/// Explode.
/// </summary>
public class CreditExplosion : MonoBehaviour {
	public string wordToUse;
	public CreditLetter letterPrefab;
	public ParticleSystem letterParticles;
	public ParticleSystem letterParticleExplosion;

	CreditPair _creditPair;
	List<CreditLetter> _titleLetters;
	List<CreditLetter> _nameLetters;

	public float verticalOffset = 2f;
	public float kerning = 1.2f;

	public void SetCreditInfo(CreditPair creditPair) {
		_creditPair = creditPair;
		_titleLetters = CreateLetters(creditPair.title);
		_nameLetters = CreateLetters(creditPair.name);
	}

	/// <summary>
	/// One letter object per character, hidden and non-colliding until Explode reveals them.
	/// </summary>
	List<CreditLetter> CreateLetters(string word) {
		List<CreditLetter> letters = new List<CreditLetter>();

		for(var i = 0; i < word.Length; i++) {
			CreditLetter letter = Parenter.InstantiateAndParent<CreditLetter>(
				letterPrefab,
				transform.position,
				Quaternion.identity,
				transform,
				word[i].ToString());
			letter.SetContent(word[i].ToString());
			letter.collider.enabled = false;
			letter.renderer.enabled = false;
			letters.Add(letter);
		}
		return letters;
	}

	/// <summary>
	/// Title sits half the vertical offset above centre, name half below; only the name flashes
	/// colours.
	/// </summary>
	public void Explode() {
		// We want to do 2 words at once, when accepting a starting position for a word
		// we need to consider the total width of the word ahead of time, so we tack on
		// kerning per letter to take the spaces into account. Kinda hacky, but fast.
		var rot = 0f;
		InitializeLetters(_titleLetters, 1f, rot);
		InitializeLetters(_nameLetters, -1f, rot, true);

		// Letters explode only after twice the prefab's maximum animation time, so every letter
		// has settled first.
		StartCoroutine(FinishExplosion());
	}

	public void InitializeLetters(List<CreditLetter> letters, float offset, float rot, bool shouldMakeColorful = false) {
		// Calculate initial X position
		// We'll consider the total kerning into account here
		// Width is glyph widths plus one kerning gap per letter, as placed below, e.g. three
		// 1-wide letters with kerning 1.2 give 3 + 3.6 = 6.6.
		float width = GetWordWidth(letters) + ((kerning) * (letters.Count));
		var startPos = transform.position - (Vector3.right * (width / 2.0f));

		// Calculate start X position, then offset it vertically
		startPos = Quaternion.AngleAxis(rot, Vector3.forward) *  (startPos);
		Vector3 horizontalDirection = (transform.position - startPos).normalized;

		// Offset is +1 or -1, moving the row up or down by verticalOffset / 2.
		startPos += Vector3.up * (verticalOffset / 2f * offset);
		
		letterParticles.Stop();
		letterParticleExplosion.Play();
		
		var xAdjust = 0f;
		foreach(CreditLetter letter in letters) {
			letter.renderer.enabled = true;
			letter.transform.position = transform.position;
			// A space is measured as two kerning units, here and in GetWordWidth.
			float charWidth = letter.content == " " ? kerning * 2f : letter.GetCharWidth();
			// Half the glyph plus half a gap before placing, the other half after, so each letter
			// lands at its own centre.
			xAdjust += (charWidth / 2.0f) + (kerning / 2f);
			letter.SetTarget(startPos + (horizontalDirection * xAdjust), rot);
			xAdjust += (charWidth / 2.0f) + (kerning / 2f);
			
			if(shouldMakeColorful) letter.MakeColorful();

			StartCoroutine(letter.Animate());
		}
	}

	public float GetWordWidth(List<CreditLetter> letters) {
		float width = 0f;
		foreach(CreditLetter letter in letters) {
			width += letter.content == " " ? kerning * 2f : letter.GetCharWidth();
		}
		return width;
	}

	IEnumerator FinishExplosion() {
		yield return new WaitForSeconds(letterPrefab.maxAnimationTime * 2f);
		BroadcastMessage("StopAnimating");
	}
}
