// Stands in for NGUI: TweenPosition, tweens the local position of its transform.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}
