/*
 * Defines two string constants that serve as item keys, each equal to its own name.
 */
using UnityEngine;

public class ItemConstants {
	public const string ITEM_HEART_KEY = "ITEM_HEART_KEY";
	public const string ITEM_TORCH_KEY = "ITEM_TORCH_KEY";
}
