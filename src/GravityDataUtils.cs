using UnityEngine;
using GravityCore;
using System.Reflection;

/// <summary>
/// Converts Unity vectors and quaternions to plain float arrays that JsonFx can store and back.
/// </summary>
public static class GravityDataUtils
{
    /// <summary>
    /// Converts from a float array [4] to an Unity Quaternion
    /// </summary>
    /// <param name="float4"></param>
    /// <returns></returns>
    public static Quaternion Float4ToQuaternion(float[] float4)
    {
        // Expects x, y, z, w order as written by QuaternionToFloat4; a shorter array throws.
        return new Quaternion(float4[0], float4[1], float4[2], float4[3]);
    }

    /// <summary>
    /// Converts Quaternion to float vector [4]
    /// </summary>
    /// <param name="quat"></param>
    /// <returns></returns>
    public static float[] QuaternionToFloat4(Quaternion quat)
    {
        return new float[4] { quat.x, quat.y, quat.z, quat.w };
    }

    /// <summary>
    /// Converts a float array [3] into and Unity Vector3
    /// </summary>
    /// <param name="float3"></param>
    /// <returns></returns>
    public static Vector3 Float3ToVector3(float[] float3)
    {
        // Needs at least three elements; extra ones are ignored.
        return new Vector3(float3[0], float3[1], float3[2]);
    }

    /// <summary>
    /// Convert a Unity Vector3 into a float vector [3]
    /// </summary>
    /// <param name="vect3"></param>
    /// <returns></returns>
    public static float[] Vector3ToFloat3(Vector3 vect3)
    {
        return new float[3] { vect3.x, vect3.y, vect3.z };
    }

	/// <summary>
	/// Converts a Vector2 into float[2] array
	/// </summary>
	/// <returns>The array to float2.</returns>
	/// <param name="vect2">Vect2.</param>
	public static float[] Vector2ToFloat2(Vector2 vect2){
		return new float[2] { vect2.x, vect2.y };
	}

	/// <summary>
	/// Converts a float[] array to a Unity Vector2 object
	/// </summary>
	/// <returns>The to vector2.</returns>
	/// <param name="float2">Float2.</param>
	public static Vector2 Float2ToVector2(float[] float2){
		return new Vector2(float2[0], float2[1]);
	}

	/// <summary>
	/// Converts a float[][] returning a Unity Vector2[] array
	/// </summary>
	/// <returns>The array to vector2 array.</returns>
	/// <param name="points">Points.</param>
	public static Vector2[] Float2ArrayToVector2Array(float[][] points){
		// Each inner array needs at least two elements.
		Vector2[] returnValue = new Vector2[points.Length];
		for (int i = 0; i < points.Length; ++i) {
			returnValue [i] = Float2ToVector2 (points [i]);
		}
		return returnValue;
	}

	public static float[][] Vector2ArrayToFloat2Array(Vector2[] points){
		float[][] returnValue = new float[points.Length][];
		for (int i = 0; i < points.Length; ++i) {
			returnValue [i] = Vector2ToFloat2 (points [i]);
		}
		return returnValue;
	}
    
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        System.Type type = original.GetType();
        // Adds a component of the runtime type, which may be a subclass of T.
        Component copy = destination.AddComponent(type);
        // Copied fields can be restricted with BindingFlags
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }

        return copy as T;


    }
}
