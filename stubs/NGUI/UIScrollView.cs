// Stands in for NGUI: UIScrollView, a draggable panel content (only its object and on/off state are used).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
