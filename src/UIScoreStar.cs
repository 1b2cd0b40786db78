/*
 * Reveals score-star objects one after another as star-reached events arrive, starting each one's
 * tween from the screen point carried in the event. All three events use the same handler, so the
 * order of arrival decides which star is shown, not which event fired.
 */
using UnityEngine;

public class UIScoreStar : MonoBehaviour 
{
	[SerializeField]
	private GameObject [] scoreStar;
	
	private int counter;
	
	void Start () 
	{
		EventBroadcaster.Instance.AddObserver(EventNames.SCORE_FIRST_STAR_REACHED, ActivateScoreStar);
		EventBroadcaster.Instance.AddObserver(EventNames.SCORE_SECOND_STAR_REACHED, ActivateScoreStar);
		EventBroadcaster.Instance.AddObserver(EventNames.SCORE_THIRD_STAR_REACHED, ActivateScoreStar);
	}
	
	void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveObserver(EventNames.SCORE_FIRST_STAR_REACHED);
		EventBroadcaster.Instance.RemoveObserver(EventNames.SCORE_SECOND_STAR_REACHED);
		EventBroadcaster.Instance.RemoveObserver(EventNames.SCORE_THIRD_STAR_REACHED);
	}
	
	private void ActivateScoreStar (Parameters param)
	{	
		// Missing coordinates default to 0, which starts the tween from the origin.
		float x = param.GetFloatExtra("x", 0f);
		float y = param.GetFloatExtra("y", 0f);
		
		SetStartPosition(new Vector3(x, y, 0f));
	}
	
	private void SetStartPosition(Vector3 position)
	{
		// A null slot stops here without advancing the counter, so the next event tries the same
		// slot again.
		if(scoreStar[counter] == null){
			return;
		}
		
		scoreStar[counter].SetActive(true);
		
		ScoreStarTween star = scoreStar[counter].GetComponent<ScoreStarTween>();
		
		// The counter is advanced before the call, so the stars get orders 1, 2 and 3. The clamp
		// then keeps the index at 2, so a fourth event re-activates the last star with order 3.
		// The array needs at least three entries.
		counter++;
		
		star.SetStartPosition(position, counter);
		
		counter = Mathf.Clamp(counter, 0, 2);
	}
}
