/*
 * Shuffles tiles near shufflerObject in timed bursts. StartShuffling arms two timers, Update calls
 * ShuffleTiles every shuffleInterval seconds, and the burst ends once shuffleDuration has passed
 * or StopShuffling is called. With the defaults 0.5 and 2, a burst gives about four shuffles.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityAnimatedEffects;

public class BossShuffler : MonoBehaviour
{
    private const float SHOW_FEAR_TIME = 2f;

    [SerializeField] private GameObject shufflerObject = null;
    [SerializeField] private float shuffleRadius = 1f;
    [SerializeField] private float shuffleInterval = 0.5f;
    [SerializeField] private float shuffleDuration = 2f;

    private float intervalTimer;
    private float shuffleTimer;
    private bool shuffling;

    private List<string> shuffledCubes;

    public bool Shuffling
    {
        get
        {
            return shuffling;
        }
    }

    private void Start()
    {

    }

    private void Update()
    {
        if (Shuffling)
        {
            intervalTimer += Time.deltaTime;
            shuffleTimer += Time.deltaTime;

            // The interval timer resets to zero rather than subtracting the interval, so leftover
            // frame time is dropped and shuffles come slightly later than the nominal rate.
            if (intervalTimer >= shuffleInterval)
            {
                intervalTimer = 0f;
                ShuffleTiles();
            }

            if (shuffleTimer >= shuffleDuration)
            {
                shuffling = false;
            }
        }
    }

    public void StartShuffling()
    {
        // A call during a burst is ignored, so it neither restarts the timers nor lengthens the
        // burst.
        if (Shuffling)
        {
            return;
        }

        intervalTimer = 0f;
        shuffleTimer = 0f;
        shuffling = true;
    }

    public void StopShuffling()
    {
        shuffling = false;
    }

    public void ShuffleTiles()
    {
        if (shufflerObject == null)
        {
            return;
        }

        bool allowPhyics = GravityInGame.GamePlayVariables.AllowPhysicsEffects;

        List<GravityTile> tilesNearObject = GravityTileUtils.GetTilesNearOjbect(shufflerObject, shuffleRadius);

        for (int i = 0; i < tilesNearObject.Count; i++)
        {
            // The partner is drawn from the whole list, so a tile can move several times in one
            // pass; when the pick equals i there is no swap, no face and no force.
            int targetIndex = Random.Range(0, tilesNearObject.Count);

            if (i == targetIndex)
            {
                continue;
            }

            GravityTile t1 = tilesNearObject[targetIndex];
            GravityTile t2 = tilesNearObject[i];

            //swap transforms
            Vector3 swappedPos = t1.transform.localPosition;
            t1.transform.localPosition = t2.transform.localPosition;
            t2.transform.localPosition = swappedPos;

            t1.ShowFaceSick(SHOW_FEAR_TIME);
            t2.ShowFaceSick(SHOW_FEAR_TIME);

            if (allowPhyics)
            {
                // Only one tile of each swapped pair is pushed, alternating by the parity of i.
                if ((i % 2) == 0)
                {
					t2.ApplyRandomForce();
                }
                else
                {
					t1.ApplyRandomForce();
                }
            }
        }
    }
}
