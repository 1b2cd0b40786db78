using UnityEngine;

/// <summary>
/// Start has no body, so attaching this component adds no behaviour.
/// </summary>
public class UISpawnerUtil : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		
	}
}
