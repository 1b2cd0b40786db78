/*
 * Drives a loading screen: it animates trailing dots next to a label, shows localized tip text and
 * shows or hides a continue button. It also keeps a progress counter through static methods that
 * act on the instance that last ran Awake. Those static methods do nothing while no instance
 * exists.
 */
using UnityEngine;

public class LoadingBarScreen : MonoBehaviour
{
	private const string LOADING_TIP_PREFIX_KEY = "LOADING_TIP_STRING_";
	private const string LOADING_BAR_PREFIX_KEY = "LOADING_BAR_STRING_"; // we only need up to 10
	
	private const int NUMBER_OF_BAR_LABELS = 10;
	private const int MAX_PARTITIONS = 10;
	
	[SerializeField]
	private LocalizedLabel textLabel;
	
	[SerializeField]
	private UILabel dotLabel;
	
	[SerializeField]
	private UIButton continueButton;
	
	
	private float timer;
	private int currentProgress = -1;
	private int maxtipCount = 13;
	
	private float timerSpeed = 2.0f;
	
	private static LoadingBarScreen instance = null;
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		continueButton.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// With timerSpeed 2, each whole step lasts half a second. Steps 0 to 3 show zero to three
		// dots, and reaching 4 wraps back to 0, so one cycle takes two seconds. On the wrap frame
		// the label keeps its last text.
		timer += Time.deltaTime * timerSpeed;
		
		switch((int)timer)
		{
		case 0:
			dotLabel.text = string.Empty;
			break;
		case 1:
			dotLabel.text = ".";
			break;
		case 2:
			dotLabel.text = "..";
			break;
		case 3:
			dotLabel.text = "...";
			break;
		case 4:
			timer = 0f;
			break;
		}
	}
	
	public void SetText(string keyOrText)
	{
		textLabel.FormatText(keyOrText);
	}
	
	public void DisplayRandomTip()
	{
		// The thresholds are checked in ascending order, so the highest one met wins. For example,
		// last unlocked level 10 passes 7 and 9 but not 12, which gives 17. maxtipCount is only
		// ever raised here.
		int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		
		if(lastUnlockedLevel >= 7)
		{
			this.maxtipCount = 15;
		}
		
		if(lastUnlockedLevel >= 9)
		{
			this.maxtipCount = 17;
		}
		
		if(lastUnlockedLevel >= 12)
		{
			this.maxtipCount = 18;
		}
		
		if(lastUnlockedLevel >= 32)
		{
			this.maxtipCount = 19;
		}
		
		// With maxtipCount 17 this picks a number from 1 to 17 inclusive and appends it to the tip
		// key prefix.
		int randomTip = Random.Range(1, maxtipCount + 1); // can't use "max" since it's exclusive
		string keyTip = LOADING_TIP_PREFIX_KEY + randomTip;
		
		SetText(keyTip);
	}
	
	public void ShowContinueButton()
	{
		continueButton.gameObject.SetActive(true);
	}
	
	public void HideContinueButton()
	{
		continueButton.gameObject.SetActive(false);
	}
	
	public static void Reset()
	{
		if(instance == null)
		{
			return;
		}
		
		instance.currentProgress = -1;
	}
	
	public static void UpdateProgress(int actualProgress)
	{
		if(instance == null)
		{
			return;
		}
		
		// Progress only moves forward. A value equal to or below the current one is ignored until
		// Reset sets the counter back to -1.
		if(actualProgress <= instance.currentProgress)
		{
			return;
		}
		
		instance.currentProgress = actualProgress;
	}
	
	public static void IncrementProgress()
	{
		if(instance == null)
		{
			return;
		}
		
		// Increments stop once the counter reaches 10.
		if(instance.currentProgress >= 10)
		{
			return;
		}
		instance.currentProgress++;
	}
}
