// Stands in for NGUI: UIInput, an editable text field (its value is kept).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";
	public string value { get => mValue; set => mValue = value ?? ""; }
}
