using UnityEngine;

/// <summary>
/// Animates one ad part while it is shown: anim 1 pulses its scale around the scale it was given,
/// 2 turns it steadily about its facing axis, any other value leaves it still.
/// </summary>
public class CpmbAnimator : MonoBehaviour {

	private int anim;
	private Vector3 baseScale;
	private float t;
	
	// ==================== Called by LoadAd once the part is placed
	public void Init(int _anim)
	{
		anim = _anim;
		baseScale = transform.localScale;
		t = 0;
	}
	
	void Update ()
	{
		t += Time.deltaTime;
		if (anim == 1)
			transform.localScale = baseScale * (1 + 0.1f * Mathf.Sin(t * 2 * Mathf.PI));
		else if (anim == 2)
			// The parts lie in their local XZ plane, so they face along y.
			transform.Rotate(0, 90 * Time.deltaTime, 0);
	}
	
} // CpmbAnimator class end
