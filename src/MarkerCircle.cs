/*
 * A marker whose Position setter also moves the object locally; it is shown and hidden by toggling
 * its GameObject.
 */
using UnityEngine;

public class MarkerCircle : MonoBehaviour, MarkerInterface
{
    [SerializeField]
    private Sprite boostCircle;

    private Vector3 position;

    public Vector3 Position
    {
        get { return position; }
        set 
        {
            position = value;
            gameObject.transform.localPosition = position;
        }
    }

    public void SetupMarker()
    {
        // Owning the permanent LongerConnectRange booster swaps in the boostCircle sprite;
        // otherwise the current sprite stays.
        if (PlayerInventory.HasPermanentBooster("LongerConnectRange"))
        {
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            if (renderer != null)
            {
                renderer.sprite = boostCircle;
            }
        }
    }

    public void ShowMarker()
    {
        gameObject.SetActive(true);
    }

    public void HideMarker()
    {
        gameObject.SetActive(false);
    }

    public void DestroyMarker()
    {
        if (gameObject != null)
        {
            // DestroyImmediate removes the object at once instead of at the end of the frame.
            DestroyImmediate(gameObject);
        }
    }
}
