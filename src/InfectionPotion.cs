/*
 * Drops a potion onto a board tile and infects it after a countdown. Setup starts the startDelay
 * countdown, and in the frame it crosses zero the potion picks a target tile, stops that tile's
 * animation and places itself straight above the tile at y 6. It then hands the motion to the base
 * mover. When the base mover reports it has stopped, the potion infects the tile and destroys
 * itself.
 */
using UnityEngine;

public class InfectionPotion : GravityMover
{
    private GravityTile targetTile = null;   
    [SerializeField]
    private float potionSpeed = 2;
    [SerializeField]
    private float startDelay = 3f;
      
    bool isSetup = false;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isSetup)
        {

            // The value is captured before the decrement so that StartMovingToTile runs only in
            // the single frame the countdown crosses zero; e.g. 0.05 left with a 0.1 s frame gives
            // a delay of 0.05 and a startDelay of -0.05.
            float delay = startDelay;
            startDelay -= Time.deltaTime;
            if (startDelay > 0)
            {
                return;
            }
            if (delay > 0)
            {
                StartMovingToTile();
            }

            base.Update();
            if (!Moving)
            {
                isSetup = false;
                InfectTargetTile();
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }
    }

    public void Setup()
    {
        isSetup = true;
    }

    public void StartMovingToTile()
    {
        // A free tile is preferred, with an untouched tile as the fallback, and if neither exists
        // the potion is removed.
        GravityTile tile = GravityTileUtils.GetRandomFreeTile();
        if (tile == null)
        {
            tile = GravityTileUtils.GetRandomUntouchedTile();            
        }

        if (tile == null)
        {
            Destroy(gameObject);
            return;
        }

        targetTile = tile;


        Vector3 pos = targetTile.transform.position;
        // z is flattened to 0, and the drop starts from the same x at a fixed height of 6.
        pos.z = 0;

        Vector3 startPos = pos;
        startPos.y = 6;

        transform.position = startPos;


        StartMoving(pos, potionSpeed);

        GravityTileAnimation anim = targetTile.GetAnimation();
        anim.Stop();
    }

    public void InfectTargetTile()
    {
        if (targetTile != null)
        {
            // If the tile was destroyed during the fall, the tile closest to its old position is
            // used instead.
            if (targetTile.Destroyed)
            {
                // in case the tile gets removed while we are moving
                Vector3 tilePos = targetTile.transform.position;
                targetTile = GravityTileUtils.GetTileClosestTo(tilePos);
            }
            if (targetTile != null && !targetTile.Destroyed)
            {
                targetTile.InfectedByBoss();
            }
            // Touch input is turned back on whenever a target was set, even if no tile was left to
            // infect.
            GameInput.AllowTouch = true;
        }
    }
}
