using UnityEngine;

/// <summary>
/// A block of screen text: sets the TextMesh of its object and of its children, the shadow copies.
/// </summary>
public class MooSubText : MonoBehaviour {
	
	string shownText = string.Empty;
	
	public string text {
		get { return shownText; }
		set {
			shownText = value;
			setMesh(GetComponent<TextMesh>());
			foreach (Transform child in transform) {
				setMesh(child.GetComponent<TextMesh>());
			}
		}
	}
	
	void setMesh(TextMesh mesh) {
		if (mesh != null) {
			mesh.text = shownText;
		}
	}
}
