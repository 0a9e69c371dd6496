using UnityEngine;

/// <summary>
/// One letter of a LetterAnimation: swings its rotation and scale between the given values, shifted
/// by its offset.
/// </summary>
public class SingleLetter : MonoBehaviour
{
	public float offset;
	public float rotMinValue;
	public float rotMaxValue;
	public float sizeMinValue;
	public float sizeMaxValue;
	public float pulsateDuration;

	void Update()
	{
		float pulsateStrength = Mathf.PingPong(Time.time + offset, pulsateDuration) / pulsateDuration;
		float size = Mathf.Lerp(sizeMinValue, sizeMaxValue, pulsateStrength);
		transform.localScale = new Vector3(size, size, size);
		transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(rotMinValue, rotMaxValue, pulsateStrength));
	}
}
