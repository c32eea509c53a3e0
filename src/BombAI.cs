/*
 * Drops the object 0.4 units per frame; the first time it goes below y 5 or any collider lies
 * within 4 units, it hides its mesh, stops the trail, bursts Boom and destroys itself 4 seconds
 * later.
 */
using UnityEngine;

public class BombAI : MonoBehaviour {

	public GameObject BulletMesh;

	public ParticleEmitter Trail;
	public ParticleEmitter Boom;

	bool killed;
	
	void Awake () {
	
	}

	void Update () {
		transform.Translate (0f, -0.4f, 0f);

		if (killed == false) {
			if (transform.position.y < 5f || Physics.CheckSphere(transform.position, 4f)) {
				BulletMesh.SetActive(false);
				Trail.emit = false;
				Boom.Emit();
				Invoke("KillMe", 4f);
				killed = true;
			}
		}
	}

	void KillMe(){
		Destroy (gameObject);
	}
}
