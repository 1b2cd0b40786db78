/*
 * A View with an empty Start that adds no behavior of its own.
 */
using UnityEngine;

public class NullScreen : View {
	void Start () {
	
	}
}
