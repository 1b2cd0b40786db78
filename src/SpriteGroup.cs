/*
 * Orders the sprites registered under one object by giving them consecutive sorting orders
 * starting at an offset. SpriteBatcher children add and remove themselves, which marks the group
 * dirty. The next Update sorts by each sprite's original order, renumbers them and marks the
 * nearest ancestor SpriteSorterContainer dirty. The container is found once in Start, and
 * SetOffset renumbers at once without sorting again.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteGroup : MonoBehaviour
{
    private SpriteSorterContainer containerParent;
    private int groupOffset = 0;
    private List<SpriteBatcher> spriteList = new List<SpriteBatcher>();
    private Transform selfTransform;
    /// <summary>
    /// Starts true so the first Update numbers every sprite that registered before it.
    /// </summary>
    private bool isDirty = true;

    public Transform SelfTransform
    {
        get { return selfTransform;  }
    }

    // Use this for initialization
    void Start()
    {
        selfTransform = transform;
        RefreshContainerParent();
    }

    private void RefreshContainerParent()
    {
        SpriteSorterContainer c = GetContainerParent();

        if (c != containerParent)
        {
            if (containerParent != null)
            {
                containerParent.RemoveSpriteGroup(this);
            }

            if (c != null)
            {
                c.AddSpriteGroup(this);
            }

            containerParent = c;
        }
    }

    private SpriteSorterContainer GetContainerParent()
    {
        SpriteSorterContainer container = null;
        Transform p = selfTransform.parent;

        while (container == null && p != null)
        {
            container = p.GetComponent<SpriteSorterContainer>();
            p = p.parent;
        }

        return container;
    }

    private void Refresh()
    {
        spriteList.Sort(delegate(SpriteBatcher x, SpriteBatcher y)
        {
            // Ascending by original order; List.Sort is not stable, so equal values may come out
            // in either order.
            return x.OrigOrderLayer - y.OrigOrderLayer;
        });

        RefreshSortingOrder();

        if (containerParent != null)
        {
            containerParent.SetDirty();
        }

        isDirty = false;
    }

    private void RefreshSortingOrder()
    {
        int count = spriteList.Count;

        for (int orderI = 0; orderI < count; ++orderI)
        {
            // E.g. original orders 5, 2, 9 with offset 100 sort to 2, 5, 9 and become 100, 101,
            // 102.
            spriteList[orderI].SortingOrder = orderI + groupOffset;
        }
    }

    public void SetOffset(int offset)
    {
        // Renumbers in the current list order, which is the last sort plus any sprites appended
        // since.
        groupOffset = offset;
        RefreshSortingOrder();
    }

    public int GetSpriteCount()
    {
        return spriteList.Count;
    }

    // Update is called once per frame
    void Update()
    {
        if(isDirty)
        {
            Refresh();
        }
    }

    public void AddSpriteBatcher(SpriteBatcher spriteRenderer)
    {
        spriteList.Add(spriteRenderer);
        isDirty = true;
    }

    public void RemoveSpriteBatcher(SpriteBatcher spriteRenderer)
    {
        spriteList.Remove(spriteRenderer);
        isDirty = true;
    }

    private void OnDestroy()
    {
        if(containerParent != null)
        {
            containerParent.RemoveSpriteGroup(this);
        }
    }
}
