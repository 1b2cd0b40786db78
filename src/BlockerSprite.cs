/*
 * Swaps a renderer's sprite to match a life count: life 1 picks the first sprite and life 3 the
 * third, and out-of-range values leave the current sprite in place.
 */
using UnityEngine;
using GravityInGame;

public class BlockerSprite : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private Sprite[] lifeSprites;

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    public void SetLifeSprite(int life)
    {
        int index = life - 1;
        if (index >= 0 && index < lifeSprites.Length)
        {
            spriteRenderer.sprite = lifeSprites[index];
        }
    }
}
