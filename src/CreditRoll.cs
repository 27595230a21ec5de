/*
 * Builds a credit list from a text asset on the first press of C, turning each character into its
 * own TextMesh object under a per-line container. A "*" line makes the following line a title, a
 * "-" line adds a blank gap, and any other line is a name.
 */
using UnityEngine;

using Debug = VS.Debug;

public class CreditRoll : MonoBehaviour {
	public GameObject creditContainer;
	public GameObject creditTitle;
	public GameObject creditName;
	public TextAsset credits;
	public GameObject tablet;
	public float creditSpacing = 1f;
	public float kernNames = 1f;
	public float kernTitles = 1f;
	
	string[] _credits;
	int numberTabs = 5;
	/// <summary>
	/// This flag is set once and never cleared, so BuildCredits runs at most once for this
	/// component.
	/// </summary>
	bool isBuilt = false;
		
	void Start () {
		LoadCredits();
	}
	
	// Update is called once per frame
	void Update () {
		// isBuilt makes the list build only once per press of C.
		if (Input.GetKeyDown (KeyCode.C) && !isBuilt) {
			isBuilt = true;
			BuildCredits();
		}
	}
	
	void LoadCredits() {
		_credits = credits.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
	}
	
	void BuildCredits() {
		// With creditSpacing 1, the lines "*", "Director", "Alice" put the title at -1 and the
		// name at -2.25.
		float spacing = 0f;
		for (int i=0; i < _credits.Length; i++) {
			switch (_credits[i]) {
			case "*":
				spacing -= creditSpacing;
				i++;
				CreateCreditTitle(_credits[i], spacing);
				spacing -= creditSpacing * .25f;
				break;
			case "-":
				spacing -= creditSpacing;
				break;
			default:
				spacing -= creditSpacing;
				CreateCreditName(_credits[i], spacing);
				break;
			}
		}
	}
	
	void CreateCreditName(string credit, float spacing) {
		int length = credit.Length;
		// Spacing shifts only world Y, so lines stack straight down from this object regardless of
		// its rotation.
		GameObject container = Instantiate(creditContainer, new Vector3(transform.position.x, transform.position.y + spacing, transform.position.z), transform.rotation) as GameObject;
		container.transform.parent = gameObject.transform;
		float xOffset = 0f;
		// xOffset grows before each placement, so the first character sits one kernNames step
		// right of the container and every letter gets equal spacing.
		for (int i = 0; i < length; i++) {
			xOffset += kernNames;
			GameObject letterText = Instantiate(creditName, new Vector3(container.transform.position.x + xOffset, container.transform.position.y, container.transform.position.z), transform.rotation) as GameObject;
			letterText.transform.parent = container.gameObject.transform;
			letterText.GetComponent<TextMesh>().text = credit[i].ToString();
		}
	}

	void CreateCreditTitle(string credit, float spacing) {
		int length = credit.Length;
		GameObject container = Instantiate(creditContainer, new Vector3(transform.position.x, transform.position.y + spacing, transform.position.z), transform.rotation) as GameObject;
		container.transform.parent = gameObject.transform;
		float xOffset = 0f;
		for (int i = 0; i < length; i++) {
			xOffset += kernTitles;
			GameObject letterText = Instantiate(creditTitle, new Vector3(container.transform.position.x + xOffset, container.transform.position.y, container.transform.position.z), transform.rotation) as GameObject;
			letterText.transform.parent = container.gameObject.transform;
			letterText.GetComponent<TextMesh>().text = credit[i].ToString();
		}
	}

}
