// Stands in for NGUI: TweenRotation, tweens the local rotation of its transform between two sets of Euler
// angles (so a turn of more than 360 degrees spins).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	public Quaternion value { get => transform.localRotation; set => transform.localRotation = value; }

	protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(from * (1f - factor) + to * factor); }
}
