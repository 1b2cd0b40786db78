/*
 * Skill that, for each attack, clones the cube-taker template and aims it at a random tile of a
 * randomly chosen objective type, falling back to any untouched tile. If the clone carries a
 * CubeTaker, it takes the tile; otherwise the tile is destroyed outright.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityAnimatedEffects;

public class RemoveElementSkill : ISkill
{
    private int attackAmount;
    private List<TileType> targetTileTypes;
    private GameObject refCubeTaker;
    private string statement = string.Empty;

    public RemoveElementSkill(int attackAmount, List<TileType> tileTypes, GameObject refCubeTaker)
    {
        this.targetTileTypes = tileTypes;
        this.attackAmount = attackAmount;
        this.refCubeTaker = refCubeTaker;
    }

    public void Execute()
    {
        bool hasSetCubeTaker = false;
        statement = "Attack!";

        for (int i = 0; i < attackAmount; i++)
        {
            GameObject cubeTakerObject = Object.Instantiate(refCubeTaker) as GameObject;

            CubeTaker cubeTaker = cubeTakerObject.GetComponent<CubeTaker>();

            int tileTypeIndex = Random.Range(0, targetTileTypes.Count);

            GravityTile targetTile = GravityTileUtils.GetRandomTileOfType(targetTileTypes[tileTypeIndex]);

            if (targetTile == null)
            {
                targetTile = GravityTileUtils.GetRandomUntouchedTile();
            }

            if (targetTile != null)
            {
                if (cubeTaker != null)
                {
                    GravityTileAnimation tileAnim = targetTile.GetAnimation();
                    // The tile's animation is stopped and touch is disabled so the player cannot
                    // act on a tile being taken.
                    tileAnim.Stop();
                    cubeTaker.gameObject.SetActive(true);
                    cubeTaker.Setup(targetTile);
                    targetTile.AllowTouch = false;

                    hasSetCubeTaker = true;
                }
                else
                {
                    // Only this branch changes the statement, to "Removing dragon!"; cube-taker
                    // attacks keep "Attack!".
                    targetTile.DestroyedByBoss();
                    statement = "Removing dragon!";
                }
            }
        }

        if (hasSetCubeTaker)
        {
            // Input and the black overlay are held for 1.5 seconds only when at least one cube
            // taker was set up.
            GameInput.Instance.DelayTouch(1.5f);
            GravityEffectsHandler.Instance.ShowBlackEffect(1.5f);
        }
    }

    public string GetStatement()
    {
        return statement;
    }
}
