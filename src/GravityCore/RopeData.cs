using System;

namespace GravityCore
{
    /// <summary>
    /// This class will save the data of rope objects
    /// </summary>
	[Serializable]
	[JsonFx.Json.JsonName("RopeData")]
	public class RopeData
	{
		/// <summary>
        /// runtime purporses only: stores the runtime instance of the game object
        /// </summary>
        public int instanceId;

        /// <summary>
        /// NA: Only for serialization
        /// </summary>
        public int type;

        /// <summary>
        /// NA: Only for serialization
        /// </summary>
        public string prefabName;

        /// <summary>
        /// NA: Only for serialization
        /// </summary>
        public int startHitPoints;

        /// <summary>
        /// Vector 3 position for GravityObstacle
        /// </summary>
        public float[] worldPosition;

        /// <summary>
        /// Rotation for GravityObstacle
        /// </summary>
        public float[] worldRotation;

        /// <summary>
        /// Local Scale Vector. Its needed for individual gameObjects
        /// </summary>
        public float[] localScale;

        /// <summary>
        /// Evaluate local flag to decide if GuavityObstalce has kinematic enabled
        /// </summary>
        public bool kinematic;

		/// <summary>
		/// Name of the tile the rope is tied to.
		/// </summary>
		public string tileName;

        /// <summary>
        /// position where the rope should be attached to something
        /// </summary>
		public float[] attachPos;

        /// <summary>
        /// position to attach the rope
        /// </summary>
        public float[] anchorPos;

        /// <summary>
        /// blocker for this rope
        /// </summary>
        public int targetBlocker;
	}
}
