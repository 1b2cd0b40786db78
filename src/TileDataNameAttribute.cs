using UnityEngine;

/// <summary>
/// Marker attribute with no data of its own.
/// </summary>
public class TileDataNameAttribute : PropertyAttribute
{

	/// <summary>
	/// Initializes a new instance of the <see cref="TileDataNameAttribute"/> class.
	/// </summary>
	public TileDataNameAttribute ()
		: base()
	{
	}
}
