/*
 * Keeps a value clamped to 0..maxValue and shows it as the x scale of a meter object, mapped
 * linearly from minScale to maxScale; Awake starts the bar full.
 */
using UnityEngine;

public class GravityHealthBar : MonoBehaviour {

	[SerializeField] float maxValue;
	[SerializeField] GameObject meterObject;
	[SerializeField] float maxScale = 1f;
	[SerializeField] float minScale;

	float currentValue;

	public float Value {
		get{ 
			return this.currentValue;
		}

		set{
			this.currentValue = Mathf.Clamp(value, 0f, maxValue);

			if (meterObject != null) {
				// Set scale
				float newScale = minScale + (maxScale - minScale)*(currentValue/maxValue);

				Vector3 scale = meterObject.transform.localScale;
				scale.x = newScale;

				meterObject.transform.localScale = scale;
			}
		}
	}

	public float MaxValue {
		get{ 
			return this.maxValue;
		}

		set{
			// The meter keeps its current scale until Value is set again.
			this.maxValue = value;
		}
	}

	void Awake () {
		Value = maxValue;
	}
}
