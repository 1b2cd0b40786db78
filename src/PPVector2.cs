using UnityEngine;

namespace PhysicsPuzzle.CustomTypes
{
	/// <summary>
	/// A 2D vector kept in level data as {x, y}.
	/// </summary>
	public class PPVector2
	{
		public float x;
		public float y;

		public PPVector2()
		{
		}

		public PPVector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public Vector2 GetVector2()
		{
			return new Vector2(x, y);
		}
	}
}
