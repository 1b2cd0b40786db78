/*
 * Shows a line of text built from prefab glyph objects, one per character code, then as a VFX lets
 * it drift upward and optionally fade before destroying itself. Show is the entry point: it clears
 * old glyphs, optionally rebuilds the reference arrays from named child containers, builds the
 * code-to-prefab dictionary once and calls CreateText. CreateText clones, lays out and anchors the
 * glyphs in textContainer, measures the text around the spawn point, nudges that point back into
 * the viewport, and only then places the object. Update and the Fade coroutine share currentTime,
 * fadeState and textList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GravityTextEffectV2 : MonoBehaviour 
{
    public enum TextEffect
    {
        NORMAL,
        SLIDE_THROUGH
    }

    public enum TextEffectAnchor
    {
        MiddleLeft,
        MiddleCenter,
        MiddleRight
    }

    [SerializeField]
    private Transform textContainer;
    [SerializeField]
    private TextEffectAnchor textAnchor;
    [SerializeField]
    private TextEffect textEffect;
    [SerializeField]
    private bool fadeEnable;
    [SerializeField]
    private bool forceReference = false;

    [SerializeField]
    private float displayTime = 1.0f;
    [SerializeField]
    private float moveDampTime = 0.8f;
    [SerializeField]
    private float slideDampTime = 4.0f; // need to be faster than the dampTimer since its slide from one side to another
    [SerializeField]
    private float fontSize = 1.0f;
    [SerializeField]
    private float spacing = 1.0f;
    [SerializeField]
    private int sortingOrder = 50;
    [SerializeField]
    private Vector2 positionOffset;
    [SerializeField]
    private bool fitToScreen = true;
    [SerializeField]
    private bool isVFX = true;
    [SerializeField]
    private GameObject[] referenceNumber;
    [SerializeField]
    private GameObject[] referenceLowerCaseLetters;
    [SerializeField]
    private GameObject[] referenceUpperCaseLetters;
    [SerializeField]
    private SpecialCharacter[] referenceSpecialCharacters;

    // value for fading the text
    private enum FadeState
    {
        NONE,
        IN,
        OUT,
        ENDED
    }
    /// <summary>
    /// A fade lasts a quarter of displayTime, and the fade-out starts once three quarters have
    /// passed; with displayTime 1 it runs from 0.75 to about 1.0.
    /// </summary>
    private const float FADE_TIME_THRESHOLD = 0.25f;
    private const float FADE_OUT_THRESHOLD = 0.75f;

    /// <summary>
    /// Keys are UTF-16 character codes, so lookups use text[i] directly.
    /// </summary>
    private Dictionary<int, GameObject> textReference;
    private List<GameObject> textList;
    private string text;

    private Vector3 targetPosition;
    private Vector3 moveVelocity;
    private Vector3 spawnPosition;

    /// <summary>
    /// Sum of every glyph's bounds size on all three axes; its x serves as the total width for
    /// anchoring, while all axes feed textExtents.
    /// </summary>
    private Vector3 textSize;
    private Vector3 textExtents;
    private Vector3 textMin;
    private Vector3 textMax;
    private Vector3 textCenter;

    private float currentTime;

    private FadeState fadeState = FadeState.NONE;

    public bool IsVFX
    {
        get { return isVFX; }
        set
        {
            // Turning the VFX off also disables fading, so neither Update nor CreateText starts a
            // fade.
            isVFX = value;
            if (!isVFX)
            {
                fadeEnable = false;
            }
        }
    }

    void Start()
    {
        if (!isVFX)
        {
            SetColorAlpha(1.0f);
        }
        else
        {
            SetColorAlpha(fadeEnable ? 0.0f : 1.0f);
        }
    }

    void Update()
    {
        if (!isVFX) return;

        currentTime += Time.deltaTime;

        // Movement continues for 0.1 seconds past displayTime; after that, with fading off, the
        // object destroys itself, while with fading on the fade-out coroutine does it.
        if (currentTime < displayTime + 0.1f)
        {
            // The target is always one unit above the current position, so the text keeps drifting
            // upward at a pace set by the damping time.
            targetPosition = transform.position + Vector3.up;

            if (textEffect == TextEffect.SLIDE_THROUGH)
            {
                // PingPong over 0.5 swings the damping time between 0 and half of slideDampTime;
                // with 4 it oscillates between 0 and 2, and the field keeps the last value.
                moveDampTime = Mathf.Lerp(0.0f, slideDampTime, Mathf.PingPong(currentTime, 0.5f));
            }

            transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref moveVelocity, moveDampTime);

            // hook in fading 
            if (fadeEnable && ((currentTime > displayTime * FADE_OUT_THRESHOLD) && fadeState != FadeState.OUT))
            {
                // Fade sets fadeState to OUT as it starts, so this check launches the fade-out
                // only once.
                StartCoroutine(Fade(FadeState.OUT));
            }
        }
        else
        {
            if (!fadeEnable)
            {
                gameObject.SetActive(false);
                DestroyImmediate(gameObject);
            }
        }
    }

    private void PopulateContainers()
    {
        // Nulling the dictionary forces PopulateTextDictionary to rebuild it from the refreshed
        // arrays.
        textReference = null;
        textList = new List<GameObject>();
        Transform ntr = GetChildRecursively(transform, "Number References");

        if (ntr != null)
        {
            referenceNumber = GetChildrenRecursively(ntr).ToArray();
        }

        Transform lcltr = GetChildRecursively(transform, "Lower Case Letter References");

        if (lcltr != null)
        {
            referenceLowerCaseLetters = GetChildrenRecursively(lcltr).ToArray();
        }

        Transform ucltr = GetChildRecursively(transform, "Upper Case Letter References");

        if (ucltr != null)
        {
            referenceUpperCaseLetters = GetChildrenRecursively(ucltr).ToArray();
        }

        Transform sctr = GetChildRecursively(transform, "Special Character References");

        if (sctr != null)
        {
            List<GameObject> sctrChildren = new List<GameObject>();
            sctrChildren = GetChildrenRecursively(sctr);
            referenceSpecialCharacters = new SpecialCharacter[sctrChildren.Count];

            for (int i = 0; i < sctrChildren.Count; i++)
            {
                // A special character's key is the last character of its object's name; a child
                // named Glyph_! maps to '!'.
                int referenceTextCount = sctrChildren[i].name.Length;
                referenceSpecialCharacters[i] = new SpecialCharacter(sctrChildren[i].name[referenceTextCount - 1] +
                                                                     string.Empty, sctrChildren[i]);
                ;
            }
        }
    }

    private void PopulateTextDictionary()
    {
        // The dictionary is built only once; later Shows reuse it unless PopulateContainers
        // cleared it.
        if (textReference != null) return;

        textReference = new Dictionary<int, GameObject>();

        if (referenceNumber != null && referenceNumber.Length > 0)
        {
            // Codes start at 48, the code of '0', so the i-th number reference becomes digit i; an
            // eleventh reference would take code 58, which is ':'.
            int counter = 48;
            for (int i = 0; i < referenceNumber.Length; i++)
            {
                textReference.Add(counter, referenceNumber[i]);
                counter++;
            }
        }

        if (referenceLowerCaseLetters != null && referenceLowerCaseLetters.Length > 0)
        {
            // Lower case references count up from 'a' (97) and upper case ones from 'A' (65), in
            // array order.
            int counter = 97;
            for (int i = 0; i < referenceLowerCaseLetters.Length; i++)
            {
                textReference.Add(counter, referenceLowerCaseLetters[i]);
                counter++;
            }
        }

        if (referenceUpperCaseLetters != null && referenceUpperCaseLetters.Length > 0)
        {
            int counter = 65;
            for (int i = 0; i < referenceUpperCaseLetters.Length; i++)
            {
                textReference.Add(counter, referenceUpperCaseLetters[i]);
                counter++;
            }
        }

        if (referenceSpecialCharacters != null && referenceSpecialCharacters.Length > 0)
        {
            for (int i = 0; i < referenceSpecialCharacters.Length; i++)
            {
                // Only the first character of the id is used; a code already present, such as a
                // letter's, makes Dictionary.Add throw.
                textReference.Add((int)referenceSpecialCharacters[i].LetterTextId[0],
                                   referenceSpecialCharacters[i].LetterTexture);
            }
        }
    }

    public void Show(string txt, Vector3 spawn)
    {
        // Moving to the origin first means the world-space bounds that AdjustPosition turns into
        // local positions are measured with this object at the origin.
        transform.position = Vector3.zero;
        gameObject.SetActive(true);
        ClearText();
        textList = new List<GameObject>();

        // debugging purposes
        if (forceReference)
        {
            PopulateContainers();
        }

        PopulateTextDictionary();

        currentTime = 0;
        spawnPosition = spawn;
        targetPosition = transform.position + (Vector3.up * 0.5f);
        text = txt;

        CreateText();
    }

    public void Hide()
    {
        ClearText();
        gameObject.SetActive(false);
    }

    private void CreateText()
    {
        int count = text.Length;

        for (int i = 0; i < count; i++)
        {
            GameObject refer = null;
            // Characters with no reference, such as a space without a special-character entry, are
            // skipped and take no width.
            if (textReference.TryGetValue(text[i], out refer))
            {
                refer = Instantiate(refer) as GameObject;
                refer.transform.parent = textContainer;
                // Multiplies the prefab's own scale, so fontSize 2 doubles whatever scale the
                // reference had.
                refer.transform.localScale *= fontSize;
                refer.renderer.sortingOrder = sortingOrder;

                // Accumulates with +=, which is why ClearText resets textSize before each build.
                textSize += refer.renderer.bounds.size;

                refer.SetActive(true);

                textList.Add(refer);
            }
        }

        AdjustPosition();

        SetAnchorPosition();

        textCenter = spawnPosition;
        // Extents are half the summed size, scaled by spacing like the glyph positions.
        textExtents = textSize * 0.5f * spacing;
        textMin = textCenter - textExtents;
        textMax = textCenter + textExtents;

        FitToScreen();

        // positionOffset is added after fitting and is not checked against the viewport.
        transform.position = spawnPosition + (Vector3)positionOffset; // default text position
        
        if (!isVFX)
        {
            SetColorAlpha(1.0f);
        }
        else
        {
            if (fadeEnable)
            {
                StartCoroutine(Fade(FadeState.IN));
            }
        }
    }

    private void FitToScreen()
    {
        if (!fitToScreen)
        {
            return;
        }

        Vector3 correctedPosition = spawnPosition;
        Vector3 screenMin = Camera.main.WorldToViewportPoint(textMin);

        if (screenMin.x < 0.0f)
        {
            // Each overflowing edge moves the spawn by one extent; with a width of 4 and the left
            // edge below viewport x 0, the text shifts right by 2.
            correctedPosition.x += textExtents.x;
        }

        if (screenMin.y < 0.0f)
        {
            correctedPosition.y += textExtents.y;
        }

        Vector3 screenMax = Camera.main.WorldToViewportPoint(textMax);

        if (screenMax.x > 1.0f)
        {
            correctedPosition.x -= textExtents.x;
        }

        if (screenMax.y > 1.0f)
        {
            correctedPosition.y -= textExtents.y;
        }

        // If the text overflows both edges of one axis, a shift cannot bring it inside, so both
        // axes revert to the original spawn and a warning is logged.
        if ((screenMin.x < 0.0f && screenMax.x > 1.0f) || (screenMin.y < 0.0f && screenMax.y > 1.0f))
        {
            correctedPosition = spawnPosition;
            Debug.LogWarning("Text \"" + text + "\" is too long!");
        }

        spawnPosition = correctedPosition;
    }

    private void AdjustPosition()
    {
        for (int i = 0; i < textList.Count; i++)
        {
            GameObject go = textList[i];
            // The first glyph is placed at its own bounds max x, keeping only the x component.
            go.transform.localPosition = go.renderer.bounds.max * (i + 1);
            go.transform.localPosition = Vector3.Scale(go.transform.localPosition, Vector3.right);

            if (i > 0)
            {
                GameObject prevgo = textList[i - 1];
                // Each later glyph starts at the previous glyph's right edge plus its own half
                // width; a previous max x of 1.0 and a width of 0.4 give x 1.2, so the glyphs
                // abut.
                go.transform.localPosition = prevgo.renderer.bounds.max +
                                                (go.renderer.bounds.center - go.renderer.bounds.min);
                go.transform.localPosition = Vector3.Scale(go.transform.localPosition, Vector3.right);
            }
        }
    }

    private void SetAnchorPosition()
    {
        for (int i = 0; i < textList.Count; i++)
        {
            GameObject go = textList[i];

            // MiddleLeft returns on the first glyph, so neither a shift nor the spacing scale is
            // applied; MiddleCenter shifts by half of textSize.x and MiddleRight by all of it.
            switch (textAnchor)
            {
                case TextEffectAnchor.MiddleLeft:
                    return;
                case TextEffectAnchor.MiddleCenter:
                    go.transform.localPosition -= Vector3.right * (textSize.x * 0.5f);
                    break;
                case TextEffectAnchor.MiddleRight:
                    go.transform.localPosition -= Vector3.right * textSize.x;
                    break;
                default:
                    break;
            }

            // Drops y and z and scales x by spacing; under MiddleCenter, a glyph at 1.2 with
            // textSize.x 2 lands at 0.2 before scaling.
            go.transform.localPosition = Vector3.Scale(go.transform.localPosition, Vector3.right) * spacing;
        }
    }

    private void SetColorAlpha(float alpha)
    {
        for (int i = 0; i < textList.Count; i++)
        {
            // Each glyph needs a SpriteRenderer; only its alpha changes, and the rest of the
            // colour is kept.
            SpriteRenderer sp = textList[i].GetComponent<SpriteRenderer>();
            Color spColor = sp.color;
            float spColorAlpha = spColor.a;
            spColorAlpha = alpha;
            spColor.a = spColorAlpha;
            sp.color = spColor;
        }
    }

    private IEnumerator Fade(FadeState state)
    {
        int textCount = textList.Count;
        float time = 0.0f;
        float fadeTime = displayTime * FADE_TIME_THRESHOLD;

        fadeState = state;

        SetColorAlpha(state != FadeState.IN ? 1.0f : 0.0f);

        if (fadeState == FadeState.IN)
        {
            while (time < fadeTime)
            {
                for (int i = 0; i < textCount; i++)
                {
                    SpriteRenderer sp = textList[i].GetComponent<SpriteRenderer>();
                    Color spColor = sp.color;
                    float spColorAlpha = spColor.a;
                    // Mathf.Lerp clamps its factor, and within the first second PingPong returns
                    // time, so alpha is time over fadeTime; with fadeTime 0.25, time 0.1 gives
                    // 0.4.
                    spColorAlpha = Mathf.Lerp(0.0f, 1.0f, Mathf.PingPong(time, 1.0f) / fadeTime);
                    spColor.a = spColorAlpha;
                    sp.color = spColor;
                }

                time += Time.deltaTime;

                yield return null;
            }
        }
        else if (fadeState == FadeState.OUT)
        {
            while (time < fadeTime)
            {
                for (int i = 0; i < textCount; i++)
                {
                    SpriteRenderer sp = textList[i].GetComponent<SpriteRenderer>();
                    Color spColor = sp.color;
                    float spColorAlpha = spColor.a;
                    spColorAlpha = Mathf.Lerp(1.0f, 0.0f, Mathf.PingPong(time, 1.0f) / fadeTime);
                    spColor.a = spColorAlpha;
                    sp.color = spColor;
                }

                time += Time.deltaTime;

                yield return null;
            }

            fadeState = FadeState.ENDED;
            gameObject.SetActive(false);
            DestroyImmediate(gameObject);
        }
    }

    private List<GameObject> GetChildrenRecursively(Transform root)
    {
        List<GameObject> rootList = new List<GameObject>();

        // Collects root's direct children, in hierarchy order, into a new list.
        foreach (Transform tr in root)
        {
            if (tr != null)
            {
                rootList.Add(tr.gameObject);
            }

            GetChildrenRecursively(tr);
        }

        return rootList;
    }

    private Transform GetChildRecursively(Transform root, string objName)
    {
        // Returns a direct child with that name; failing that, GameObject.Find searches active
        // objects across the scene, which can return one outside this hierarchy, or null.
        foreach (Transform tr in root)
        {
            if (tr != null && tr.name == objName)
            {
                return tr;
            }

            GetChildRecursively(tr, objName);
        }

        GameObject found = GameObject.Find(objName);
        return found != null ? found.transform : null;
    }

    public void SetTextSize(float size)
    {
        // Takes effect on the next Show, since fontSize is read only in CreateText.
        fontSize = size;
    }

    public void SetPositionOffset(Vector2 offset)
    {
        positionOffset = offset;
    }

    public void ClearText()
    {
        if (textList != null)
        {
            for (int i = 0; i < textList.Count; i++)
            {
                DestroyImmediate(textList[i]);
            }
            textList.Clear();
        }

        textSize = Vector3.zero;
        textList = null;
    }
}

/// <summary>
/// Serializable pair of a character id and the glyph prefab shown for it; PopulateTextDictionary
/// keys it by the first character of the id.
/// </summary>
[System.Serializable]
public class SpecialCharacter
{
    [SerializeField]
    private string letterTextId;
    [SerializeField]
    private GameObject letterTexture;

    public SpecialCharacter(string id, GameObject tex)
    {
        letterTextId = id;
        letterTexture = tex;
    }

    public string LetterTextId { get { return letterTextId; } }
    public GameObject LetterTexture { get { return letterTexture; } }
}
