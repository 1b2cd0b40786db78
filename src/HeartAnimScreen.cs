/*
 * Shows the player's hearts and animates the one just lost, then hides and either returns to the
 * world map or opens the results panel. Start picks the permanent-booster container or the default
 * one and hides the hearts above the current count. It then starts a coroutine that, after one
 * second, enables the lost heart's Animator and hides the view two seconds later.
 * FlagDismissImmediate selects the world map route before the hide happens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeartAnimScreen : View
{
    [SerializeField]
    GameObject defaultHeartContainer;

    [SerializeField]
    GameObject maxHeartContainer;

    Animator[] defaultHeartList;
    Animator[] maxHeartList;

    HeartAnimScreen heartAnimScreen;
    bool dismissImmediate;

    float delayAnimateTime = 1f;
    float delayBackTime = 2f;

    void Start()
    {
        // Collects the heart animators, then sets up and animates the lost heart before hiding.
        defaultHeartList = defaultHeartContainer.GetComponentsInChildren<Animator>(true);
        maxHeartList = maxHeartContainer.GetComponentsInChildren<Animator>(true);
        heartAnimScreen = this;
        SetupHeartView();
    }

    private void ChangeContainerView(bool hasMaxHeart)
    {
        defaultHeartContainer.SetActive(!hasMaxHeart);
        maxHeartContainer.SetActive(hasMaxHeart);
    }

    private void SetupHeartView()
    {
        int deltaHeart;
        int actualHeart;

        bool hasMaxHeart = PlayerInventory.HasPermanentBooster("PlusMaxHeart");
        // The heart capacity is the number of Animators under the chosen container.
        int default_max_heart = hasMaxHeart ? maxHeartList.Length : defaultHeartList.Length;
        actualHeart = UserItemHandler.GetInstance().Controller.Hearts;
        deltaHeart = default_max_heart - actualHeart;

        ChangeContainerView(hasMaxHeart);

        // Iterate list from the back
        for (int i = default_max_heart - 1; i > actualHeart; i--)
        {
            if (!hasMaxHeart)
            {
                defaultHeartList[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                maxHeartList[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        StartCoroutine(PlayLastHeartAnimation(hasMaxHeart, actualHeart));
    }

    private IEnumerator PlayLastHeartAnimation(bool hasMaxHeart, int heartIndex)
    {
        yield return new WaitForSeconds(delayAnimateTime);

        SoundManager.Instance.PlaySFX("heart_lost");

        if (!hasMaxHeart)
        {
            // Clamped so that a count at or past capacity animates the last heart rather than
            // indexing out of range.
            int clampedIndex = Mathf.Clamp(heartIndex, 0, defaultHeartList.Length - 1);
            defaultHeartList[clampedIndex].enabled = true;
        }
        else
        {
            int clampedIndex = Mathf.Clamp(heartIndex, 0, maxHeartList.Length - 1);
            maxHeartList[clampedIndex].enabled = true;
        }

        yield return new WaitForSeconds(delayBackTime);
        heartAnimScreen.Hide();
    }

    private IEnumerator PlayHideWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Hide();
    }

    public override void OnHideEvent()
    {
        // Hides all views before choosing the next screen.
        ViewHandler.Instance.ToggleAllViews(false);

        // Set by LeaveLevelScreen when the player gives up after acting in the level.
        if (dismissImmediate)
        {
            LevelProgressionManager.Instance.ChangeLevelPointersToUnlockedLevel();
            LoadingManager.LoadScene("LevelWorldMap");
        }
        else
        {
            ViewHandler.Instance.Show("ResultsUIPanel");
        }
    }

    public void FlagDismissImmediate()
    {
        dismissImmediate = true;
    }
}
