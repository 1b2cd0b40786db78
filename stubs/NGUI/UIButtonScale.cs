// Stands in for NGUI: UIButtonScale, the press/hover scale effect of a button (only its on/off state is used).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
