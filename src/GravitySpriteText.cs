/*
 * Builds text from per-character sprites: CreateText uppercases the string, clones referenceSprite
 * for each mapped character under parentobj and advances a pen left to right. It breaks lines on
 * '\n', or at the first space after a line reaches width. It then shifts each line to center it
 * horizontally and the whole block vertically.
 */
using UnityEngine;
using System.Collections.Generic;

public class GravitySpriteText : MonoBehaviour {
	
	[SerializeField]
	private string[] characters;
	[SerializeField]
	private Sprite[] characterSprites;
	[SerializeField]
	private SpriteRenderer referenceSprite;
	[SerializeField]
	private float space;
	[SerializeField]
	private float linespace = 0.1f;
	[SerializeField]
	private float fontscale = 1f;
	[SerializeField]
	private string sortLayer = "Foreground";
	[SerializeField]
	private int sortOrder = 10;
	
	Dictionary<string, Sprite> textSprites;
	bool initialized = false;
	
	void Awake() {
		Initialize();
	}
	
	void Initialize() {
		
		if(initialized) return;
		
		textSprites = new Dictionary<string, Sprite>();
		
		// Pairs characters[i] with characterSprites[i]; a repeated character makes Dictionary.Add
		// throw.
		for(int i=0; i<characters.Length; i++) {
			textSprites.Add(characters[i], characterSprites[i]);
		}
		
		initialized = true;
	}
	 
	public void CreateText(string text, GameObject parentobj, float width){
	
		if(!initialized) {
			Initialize();
		}
		
		text = text.ToUpper();
		
		float x = 0f;
		float y = 0f;
		
		int lineIdx = 0;
		// Line height starts at 0.2 and grows to the tallest glyph seen so far, so later line
		// breaks use a larger step.
		float height = 0.2f;
		
		bool goToNewLine = false;
		
		float maxwidth = 0f;
		float totalheight = 0f;
		
		List<List<Transform>> letters = new List<List<Transform>>();
		List<Transform> line = new List<Transform>();
		List<float> linewidths = new List<float>();
		
		// Index of the next newline; it advances after each line break.
		int linebreakidx = text.IndexOf('\n');
		
		for(int i=0; i<text.Length; i++) {
			
			string c = text[i].ToString();
			
			if(linebreakidx == i) {
				
				lineIdx++;
				y = -lineIdx * (height + (linespace * fontscale));
				letters.Add(line);
				linewidths.Add(x);
				line = new List<Transform>();
				x = 0f;
				goToNewLine = false;
				linebreakidx = text.IndexOf('\n', i + 1);
			}
			else if(textSprites.ContainsKey(c)) {
				
				// auto linebreak if next word will overflow
				if(c == " " && goToNewLine) {
					// The space that triggers the wrap is consumed and gets no sprite.
					lineIdx++;
					y = -lineIdx * (height + (linespace * fontscale));
					letters.Add(line);
					linewidths.Add(x);
					line = new List<Transform>();
					x = 0f;
					goToNewLine = false;
					continue;
				}
				
				SpriteRenderer sprite = Instantiate(referenceSprite) as SpriteRenderer;
				
				sprite.sprite = textSprites[c];
				sprite.gameObject.transform.parent = parentobj.transform;
				sprite.gameObject.layer = parentobj.layer;
				sprite.gameObject.name = c;
				
				Vector3 scale = parentobj.transform.localScale;
				scale.x = fontscale;
				scale.y = fontscale;
				scale.z = 1f;
				sprite.transform.localScale = scale;
				
				float charw = sprite.bounds.max.x - sprite.bounds.min.x;
				float charh = sprite.bounds.max.y - sprite.bounds.min.y;
				
				sprite.transform.localPosition = new Vector3(x + (charw / 2f), y, 0f);
				sprite.gameObject.SetActive(true);
				line.Add(sprite.transform);
				
				sprite.sortingLayerName = sortLayer;
				sprite.sortingOrder = sortOrder;
				
				// The pen advance includes spacing after each glyph, so a stored line width also
				// includes the spacing after its last glyph.
				x += charw + (space * fontscale);
				if(x >= width) {
					goToNewLine = true;
				}
				if(x > maxwidth) maxwidth = x;
				if(charh > height) height = charh;
			}
		}
		
		if(line.Count > 0) {
			letters.Add(line);
			linewidths.Add(x);
		}
		
		// With a step of 0.3 and three lines, the lines sit at y 0, -0.3 and -0.6; totalheight is
		// 0.6, and the +0.3 offset puts them at 0.3, 0 and -0.3.
		totalheight = Mathf.Abs(y);
		if(lineIdx == 0) {
			totalheight = height;
		}
		
		Vector3 origin = new Vector3(-maxwidth / 2f, totalheight / 2f, 0f);
		
		for(int j=0; j<letters.Count; j++) {
			
			Vector3 lineOffset = origin;
			// Each line's x offset replaces origin.x, centering that line on its own width.
			lineOffset.x = -linewidths[j] / 2f;
			
			line = letters[j];
			
			for(int i=0; i<line.Count; i++) {
				line[i].transform.localPosition = line[i].transform.localPosition + lineOffset;
			}
		}
	}
}
