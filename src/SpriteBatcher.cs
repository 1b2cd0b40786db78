/*
 * Keeps a sprite registered with the nearest ancestor SpriteGroup, which then reassigns its
 * sortingOrder. Start records the sprite's own order and registers it. Update looks up the group
 * again whenever the recorded one is no longer an ancestor, and OnDestroy unregisters.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteBatcher : MonoBehaviour
{
    private SpriteGroup groupParent;
    private SpriteRenderer sprite;
    private Transform selfTransform;
    /// <summary>
    /// Sorting order the sprite had before any group changed it; groups sort by this value, and it
    /// is restored when the sprite leaves a group.
    /// </summary>
    private int origOrderLayer;

    public int OrigOrderLayer
    {
        get { return origOrderLayer; }
    }

    public int SortingOrder
    {
        get { return sprite.sortingOrder; }
        set { sprite.sortingOrder = value; }
    }

    // Use this for initialization
    void Start ()
    {
        selfTransform = transform;
        sprite = GetComponent<SpriteRenderer>();
        origOrderLayer = sprite.sortingOrder;

        RefreshRootParent();
    }

    private void RefreshRootParent()
    {
        SpriteGroup newRoot = GetRootParent();

        if(newRoot != groupParent)
        {
            if(groupParent != null)
            {
                // Restores the original order before leaving, so the sprite does not keep the
                // value the old group assigned.
                sprite.sortingOrder = origOrderLayer;
                groupParent.RemoveSpriteBatcher(this);
            }

            if (newRoot != null)
            {
                newRoot.AddSpriteBatcher(this);
            }

            groupParent = newRoot;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if(!SameParent())
        {
            RefreshRootParent();
        }
    }

    private bool SameParent()
    {
        // With no group recorded this returns false, so an ungrouped sprite walks its ancestors
        // every frame.
        if(groupParent != null)
        {
            Transform p = selfTransform.parent;
            
            while (p != null)
            {
                if (p == groupParent.SelfTransform)
                    return true;

                p = p.parent;
            }
        }

        return false;
    }

    private SpriteGroup GetRootParent()
    {
        SpriteGroup root = null;
        Transform p = selfTransform.parent;

        // Stops at the first ancestor carrying a SpriteGroup, so the closest group wins; returns
        // null if there is none.
        while (root == null && p != null)
        {
            root = p.GetComponent<SpriteGroup>();
            p = p.parent;
        }

        return root;
    }

    private void OnDestroy()
    {
        if(groupParent != null)
        {
            groupParent.RemoveSpriteBatcher(this);
        }
    }
}
