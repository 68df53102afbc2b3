/*
 * Publishes the inspector-set link to static storage once, when the component starts.
 */
using UnityEngine;

public class MoreGamesLink : MonoBehaviour {

	public string moreGamesURL = "https://play.google.com/store/apps/developer?id=veldevan+Games";

	void Start() {
		StaticBits.moreGamesURL = moreGamesURL;
	}
}
