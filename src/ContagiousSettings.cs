/*
 * Holds spread settings set in the inspector: whether spreading is allowed, a rate (default 3) and
 * an amount (default 1), each exposed as a read-only property.
 */
using UnityEngine;

public class ContagiousSettings : MonoBehaviour
{
    [SerializeField]
    private bool allowSpread = true;
    [SerializeField]
    private int spreadRate = 3;
    [SerializeField]
    private int spreadAmount = 1;

    public bool AllowSpread
    {
        get
        {
            return allowSpread;
        }
    }

    public int SpreadRate
    {
        get
        {
            return spreadRate;
        }
    }

    public int SpreadAmount
    {
        get
        {
            return spreadAmount;
        }
    }
}
