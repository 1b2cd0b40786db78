/*
 * Exposes a button's caption, icon sprite name and background sprite name as string properties
 * that read and write NGUI components found under the button on every access. Nothing is cached,
 * so hierarchy changes show up at once. When the label or named child is missing, the getters
 * return an empty string and the setters do nothing.
 */
using UnityEngine;

public class BasicButton : MonoBehaviour {

	public string Text {
		get {
			// GetComponentInChildren also checks this object itself, and it returns the first
			// UILabel it finds, so a button with several labels exposes only that one.
			UILabel label = GetComponentInChildren<UILabel>();
			if(label != null) {
				return label.text;
			}
			
			return string.Empty;
		}
		
		set {
			UILabel label = GetComponentInChildren<UILabel>();
			if(label != null) {
				label.text = value;	
			}
		}
	}

	public string Icon {
		get {
			// The child must be named exactly "Icon" and sit directly under this transform;
			// otherwise the property falls back to empty.
			Transform iconTransform = transform.FindChild("Icon");
			if(iconTransform != null) {
				UISprite sprite = iconTransform.gameObject.GetComponent<UISprite>();
				return sprite.spriteName;
			}
			
			return string.Empty;
		}
		
		set {
			Transform iconTransform = transform.FindChild("Icon");
			if(iconTransform != null) {
				UISprite sprite = iconTransform.gameObject.GetComponent<UISprite>();
				sprite.spriteName = value;
			}
		}
	}

	public string Background {
		get {
			Transform bgTransform = transform.FindChild("Background");
			if(bgTransform != null) {
				UISprite sprite = bgTransform.gameObject.GetComponent<UISprite>();
				return sprite.spriteName;
			}
			
			return string.Empty;
		}
		
		set {
			Transform bgTransform = transform.FindChild("Background");
			if(bgTransform != null) {
				UISprite sprite = bgTransform.gameObject.GetComponent<UISprite>();
				sprite.spriteName = value;
			}
		}
	}
}
