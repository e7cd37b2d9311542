// Stand-in for the iTween library: MoveTo only, moving the object in a straight line, frame by frame.
using UnityEngine;

public class iTween : MonoBehaviour {

	Vector3 from, to;
	float time, elapsed;

	// A new MoveTo on the same object replaces a running one.
	public static void MoveTo(GameObject target, Vector3 position, float time){
		iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = position;
		tween.time = time;
		tween.elapsed = 0;
		tween.enabled = true;
	}

	void Update(){
		elapsed += Time.deltaTime;
		float k = time > 0 ? Mathf.Min(1, elapsed/time) : 1;
		transform.position = from + (to-from)*k;
		if(k >= 1){
			enabled = false;
		}
	}
}
