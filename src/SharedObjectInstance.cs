using UnityEngine;

/// <summary>
/// An object the game states can share; each GameState_* component holds a reference field of
/// this type, which nothing reads yet.
/// </summary>
public class SharedObjectInstance : MonoBehaviour
{
}
