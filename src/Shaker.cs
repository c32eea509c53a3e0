/*
 * Delays the light effect 3 seconds and drives bubbles from device shaking.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {

	public ParticleEmitter Light;
	public ParticleEmitter Bubbles;

	float bubbles_timer;

	void Start () {
		Light.emit = false;
		Invoke("RunLight", 3f);
	}

	void RunLight() {
		Light.emit = true;
	}
	
	void Update () {
		if (Input.acceleration.magnitude > 1.4f) {
			// Each strong-shake frame adds 0.7 while a 10% per-frame decay pulls back, so only
			// sustained shaking passes 4; bubbles stop below 1.
			bubbles_timer += 0.7f;
			if (bubbles_timer > 4f) Bubbles.emit = true;
		}

		bubbles_timer = Mathf.Lerp(bubbles_timer, 0f, 0.1f); 

		if (bubbles_timer < 1f) Bubbles.emit = false;
	}
}
