using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Debug = VS.Debug;

/// <summary>
/// Spawns falling credit bubbles forever, cycling through the credit pairs loaded from the text
/// file.
/// </summary>
public class CreditBubbleSpawner : MonoBehaviour {
	public CreditBubble creditBubblePrefab;
	public float maxDownwardForce = 5f;
	public float spawnDelay;
	public TextAsset credits;

	List<CreditPair> _creditPairs;

	void Start () {
		LoadCredits();
		StartCoroutine(SpawnCreditBubbles());
	}

	void LoadCredits() {
		_creditPairs = new List<CreditPair>();
		// Splits on "\r\n" as well as "\n", so a file with CRLF endings leaves no "\r" on a name.
		string[] lines = credits.text.Split(new string[] {"\r\n", "\n"}, System.StringSplitOptions.None);
		foreach(string line in lines) {
			string[] fields = line.Split(new string[] {","}, System.StringSplitOptions.None);
			// Lines without exactly one comma are skipped, so a name containing a comma drops the
			// whole line.
			if(fields.Length != 2) continue; // Invalid line, bail.
			_creditPairs.Add(new CreditPair(fields[0], fields[1]));
		}
	}

	IEnumerator SpawnCreditBubbles() {
		int index = 0;

		// An empty or all-invalid credits file leaves the list empty and the first lookup throws
		// before the modulo is reached.
		while(true) {
	
			// Random prespawn position from ScreenTop;
			Vector3 randomPos = GetRandomScreenTopPosition();
			
			// Instantiate a Bubble
			CreditBubble bubble = Parenter.InstantiateAndParent<CreditBubble>(
				creditBubblePrefab,
				randomPos,
				Quaternion.identity,
				transform,
				"Bubble");
			
			// Set credit info
			bubble.SetCreditInfo(_creditPairs[index]);

			// Give the bubble a downward push
			bubble.rigidbody.AddForce(Vector3.down * maxDownwardForce, ForceMode.Impulse);
			
			// Delay between spawning bubbles
			yield return new WaitForSeconds(spawnDelay);

			// Wrap around index for name and title looping
			index = (index + 1) % _creditPairs.Count;
		}
	}

	/// <summary>
	/// Viewport x between 0.4 and 0.6 keeps spawns near the horizontal centre; z is the distance
	/// from camera to the z=0 plane.
	/// </summary>
	Vector3 GetRandomScreenTopPosition() {
		// Random X Position;
		return Camera.main.ViewportToWorldPoint(
			new Vector3(Random.Range(0.4f, 0.6f), 1f, -Camera.main.transform.position.z)
		);
	}
}
