/*
 * Plain holder for one credit entry: a title and the name that goes with it.
 */
using UnityEngine;

public class CreditPair {
	public string title;
	public string name;

	public CreditPair(string title, string name) {
		this.title = title;
		this.name = name;
	}
}
