/*
 * Collectible board element. Hitting the detector destroys it with the "meatsplat" sound, and
 * destruction plays its particle, tells the parent through SendMessage "RemoveCollectible", then
 * deactivates and destroys the object. Clicks are forwarded to the parent as "CollectibleClicked".
 */
using UnityEngine;

public class GravityCollectible : GravityElement
{
    private const string REMOVE_FUNCTION = "RemoveCollectible";

    [SerializeField] private CollectibleType collectibletype;
    [SerializeField] private string icon;
    [SerializeField] private string gravityParticle;

    public CollectibleType Type
    {
        get
        {
            return collectibletype;
        }
    }

    public string Icon
    {
        get
        {
            return icon;
        }
    }

    public string GravityParticleName
    {
        get
        {
            return gravityParticle;
        }
    }

    private void Awake()
    {
        InitializeGravityElement();
        this.ElementType = GravityElementType.COLLECTIBLE;
    }

    public void HitCollectibleDetector()
    {
        DestroyCollectible();
		SoundManager.Instance.PlaySFX("meatsplat", 0f, 1f);
    }

    public void DestroyCollectible()
    {
        // The Destroyed flag makes repeat calls do nothing, so the parent is notified and the
        // particle is played only once.
        if(Destroyed)
        {
            return;
        }

        ParticleHandler.Instance.PlayCollectibleParticle(Type, transform);
        
        // Requires a parent object; the parent is told before Destroyed is set.
        transform.parent.gameObject.SendMessage(REMOVE_FUNCTION, this);

        Destroyed = true;

        gameObject.SetActive(false);

        spriteRenderer = null;

        Destroy(gameObject);
    }

    public void OnElementClick(bool isOver)
    {
        transform.parent.gameObject.SendMessage("CollectibleClicked", this);
    }
}
