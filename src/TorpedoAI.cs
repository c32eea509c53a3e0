/*
 * Moves 0.6 units per frame along local negative x; past world x -40 or on touching any collider
 * within radius 4, it hides, bursts an explosion and is destroyed 4 seconds later.
 */
using UnityEngine;

public class TorpedoAI : MonoBehaviour {

    public GameObject BulletMesh;
    public ParticleEmitter Trail;
    public ParticleEmitter Boom;

    private bool killed;

    void Awake() {
        
    }

	// Update is called once per frame
	void Update () {
        transform.Translate(-0.6f, 0, 0);

        // Prevents a second hit while the torpedo keeps moving.
        if (!killed) {
            if (transform.position.x < -40 || Physics.CheckSphere(transform.position, 4)) {
                BulletMesh.SetActive(false);
                Trail.emit = false;
                Boom.Emit();
                Invoke("KillMe", 4);
                killed = true;
            }
        }
	}

    private void KillMe() {
        Destroy(gameObject);
    }
}
