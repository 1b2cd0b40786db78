using System;

namespace GravityCore
{
    /// <summary>
    /// This class will save the data of obstacle objects
    /// </summary>
	[Serializable]
	[JsonFx.Json.JsonName("ObstacleData")]
	public class ObstacleData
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
		/// Name of the tile this obstacle is tied to.
		/// </summary>
		public string tileName;

		/// <summary>
		/// Marks the obstacle as part of a tutorial.
		/// </summary>
		public bool isTutorialObject;

        /// <summary>
        /// icon name for this blocker in level goals
        /// </summary>
        public string icon;

        /// <summary>
        /// Defines the area where this blocker should be removed. Used for door blockers
        /// </summary>
        public int areaId;

        /// <summary>
        /// Flags that this blocker is the key for the blocker area at start up time.
        /// </summary>
        public bool areaKeyBlocker;
		/// <summary>
		/// Tutorial tag of this obstacle.
		/// </summary>
		public int tutorialTag;
	}
}
