/*
 * Shows a booster tutorial popup. Initialize reads a booster name, an event name and a flag from
 * Parameters, hides all four tutorial panels, then activates the panel for that booster after 0.85
 * seconds. Showing and hiding the popup play the popup in and out sounds. On hide it flips the
 * flag and posts an in-game pause event carrying pause false, both names and the flipped flag, so
 * listeners can resume play and handle the booster.
 */
using UnityEngine;
using System.Collections;

public class TutorialScreen : View {
	[SerializeField] private GameObject blockerTutorial;
	[SerializeField] private GameObject areaBombTutorial;
	[SerializeField] private GameObject lineBombTutorial;
	[SerializeField] private GameObject colorBombTutorial;

	private const string BOOSTER_NAME_KEY = "boosterName";
	private const string BOOSTER_EVENT_NAME_KEY = "boosterEventName";

	public static string PAUSE_KEY = "PAUSE_KEY";
	private const string IS_TRIGGERED_KEY = "isTriggered";
	private const string BOOSTER_DESTROYOBSTACLE = "InGameBoosterDestroyObstacle";
	private const string BOOSTER_COLLECTCUBES = "CollectCubes";
	private const string BOOSTER_WHIRLWIND = "InGameBoosterWhirlwind";
	private const string BOOSTER_LIMESTONE = "InGameBoosterLimestone";
	private const string BOOSTER_MAGICDUST = "InGameBoosterMagicdust";
	
	private string boosterName;
	private string boosterEventName;
	private bool isTriggered;

	void Start () {
		
	}
	
	
	void Update () {
		
	}

	public void OnOkayButtonClick() {
		Hide ();
	}

    public override void OnShowEvent()
    {
        base.OnShowEvent();
        SoundManager.Instance.PlaySFX("popup_in", 0, 1f);
	}

    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out", 0, 1f);
    }

    public override void OnHideEvent ()
	{
		base.OnHideEvent ();
		// The flag is flipped before posting, so a tutorial initialized with isTriggered false
		// reports true when closed, and the reverse.
		isTriggered = !isTriggered;
		Parameters dataPause = new Parameters();
		// The event's pause value is false, so listeners receiving it unpause.
		dataPause.PutExtra(GameHudScreen.PAUSE_KEY, false); //since we already paused upon triggering tutorial 
		dataPause.PutExtra(BOOSTER_NAME_KEY, boosterName);
		dataPause.PutExtra(BOOSTER_EVENT_NAME_KEY, boosterEventName);
		dataPause.PutExtra(IS_TRIGGERED_KEY, isTriggered);
		EventBroadcaster.Instance.PostEvent(EventNames.INGAME_PAUSE_TRIGGERED_BY_BOOSTER, dataPause);
	}

	public void Initialize(Parameters parameters) {
		HideAll ();
		// A missing name falls back to an empty string, which matches no case in ShowAnimation and
		// leaves every panel hidden.
		boosterName = parameters.GetStringExtra (BOOSTER_NAME_KEY, string.Empty);
		boosterEventName = parameters.GetStringExtra (BOOSTER_EVENT_NAME_KEY, string.Empty);
		isTriggered = parameters.GetBoolExtra (IS_TRIGGERED_KEY, false);
		ShowAnimation ();
	}

	private void HideAll() {
		blockerTutorial.SetActive (false);
		areaBombTutorial.SetActive (false);
		lineBombTutorial.SetActive (false);
		colorBombTutorial.SetActive (false);
	}

	private void ShowAnimation () {
		// Booster names other than these four start no coroutine, so the popup shows with all
		// tutorial panels off.
		switch (boosterName) {
		case BOOSTER_DESTROYOBSTACLE:
			// Each call starts a new coroutine, so calling Initialize again within 0.85 seconds
			// can still let the earlier coroutine activate its panel after HideAll.
			StartCoroutine (DelayBlockerAnimation (0.85f));
			break;
		case BOOSTER_WHIRLWIND:
			StartCoroutine (DelayAreaBombAnimation (0.85f));
			break;
		case BOOSTER_LIMESTONE:
			StartCoroutine (DelayLineBombAnimation (0.85f));
			break;
		case BOOSTER_MAGICDUST:
			StartCoroutine (DelayColorBombAnimation (0.85f));
			break;
		}
	}

	/// <summary>
	/// Waits the given seconds and then activates the blocker panel; the three coroutines below do
	/// the same for the area, line and color panels.
	/// </summary>
	IEnumerator DelayBlockerAnimation (float delay) {
		yield return new WaitForSeconds (delay);
		blockerTutorial.SetActive(true);
	}

	IEnumerator DelayAreaBombAnimation (float delay) {
		yield return new WaitForSeconds (delay);
		areaBombTutorial.SetActive(true);
	}

	IEnumerator DelayLineBombAnimation (float delay) {
		yield return new WaitForSeconds (delay);
		lineBombTutorial.SetActive(true);
	}

	IEnumerator DelayColorBombAnimation (float delay) {
		yield return new WaitForSeconds (delay);
		colorBombTutorial.SetActive(true);
	}
}
