using UnityEngine;

/// <summary>
/// Circles the parent at radius 3, turning 100 degrees per second.
/// </summary>
public class PrototypeScreenBird : MonoBehaviour {

	float angle = 0.0f;

	// Use this for initialization
	void Start () {
		angle = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		angle += 100.0f * Time.deltaTime;
		// Wrapping the angle keeps it in 0 to 360 so float precision does not drift over long
		// runs.
		angle = angle % 360.0f;
		float angle_rads = angle * Mathf.Deg2Rad;
		Vector2 direction = new Vector2(Mathf.Sin(angle_rads), Mathf.Cos(angle_rads));
		direction = 3 * direction;
		transform.localPosition = direction;
	}
}
