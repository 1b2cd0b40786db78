/*
 * Makes a sprite twinkle in a repeating four-phase cycle while not paused. Phase 0 fades alpha in,
 * phase 1 holds it visible, phase 2 fades it out and phase 3 keeps it hidden. At the end of phase
 * 3 the star moves to a new random spot and size near its original transform, and the cycle
 * restarts. Random hold and hide factors drawn per star in Start let several stars drift out of
 * step.
 */
using UnityEngine;

public class GravityTwinkleStar : PausableObject {

    [SerializeField]
    private SpriteRenderer sprite;   
    [SerializeField] 
    private float twinkleFadeIn;  
    [SerializeField]     
    private float twinkleFadeShow;
    [SerializeField]        
    private float twinkleFadeOut;

    float timer;
    float cycle;

    Vector3 startPos;
    Vector3 startScale;
    
    float showFactor = 1f;
    float hideFactor = 1f;
    
    void Awake()
    {
        // These are captured once, so every later jitter is measured from the original layout
        // rather than piling up.
        startPos = gameObject.transform.localPosition;  
        startScale = gameObject.transform.localScale;
    }

    void Start()
    {              
        showFactor = Random.Range(1f, 1.5f);
        hideFactor = Random.Range(0.75f, 2f);
    }

    void Update()
    {
        if (!IsPaused)
        {
            if (cycle == 0)
            {
                timer += Time.deltaTime;
                // Alpha rises with elapsed time; e.g. a twinkleFadeIn of 0.5 gives alpha 0.4 at
                // 0.2 s.
                float alpha = timer / twinkleFadeIn;
                SetAlpha(alpha);
                if (timer >= twinkleFadeIn)
                {  
                    // The hold time scales with the random showFactor; e.g. twinkleFadeShow 1 and
                    // factor 1.25 keep the star visible for 1.25 s.
                    timer = twinkleFadeShow*showFactor;
                    cycle = 1;
                }
            }
            else if (cycle == 1)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                { 
                    timer = twinkleFadeOut;
                    cycle = 2;
                }
            }
            else if (cycle == 2)
            {
                timer -= Time.deltaTime;
                // timer counts down from twinkleFadeOut, so alpha falls from 1 toward 0.
                float alpha = timer/twinkleFadeOut;
                SetAlpha(alpha);
                if (timer <= 0)
                {                    
                    cycle =3;
                    // The hidden gap also uses twinkleFadeShow, scaled by hideFactor between 0.75
                    // and 2.
                    timer=twinkleFadeShow*hideFactor;
                }
            }            
            else
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {                    
                    timer = 0;
                    cycle = 0;                 
                    Vector3 randomPos = startPos;
                    // The position is jittered by up to 0.2 on x and y around the start position,
                    // and z keeps its original value.
                    randomPos.x = Random.Range(randomPos.x-0.2f,randomPos.x+0.2f);
                    randomPos.y = Random.Range(randomPos.y-0.2f,randomPos.y+0.2f);
                    transform.localPosition = randomPos;
                    
                    Vector3 randomScale = startScale;
                    // A single value sets both x and y, so the star stays uniform; e.g. an
                    // original x of 1 gives a size between 0.8 and 1.1.
                    float val = Random.Range(randomScale.x-0.2f,randomScale.x+0.1f);                    randomScale.x = val;
                    randomScale.y = val;
                    gameObject.transform.localScale = randomScale;
                }
            }
        }
    }

    void SetAlpha(float alpha)
    {
        Color color = sprite.color;
        color.a = alpha;  
        sprite.color = color;         
    }
}
