// Stands in for NGUI: UILabel, a widget showing text (the text is kept, nothing is drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public string text { get => mText; set => mText = value ?? ""; }
}
