/*
 * On a left click that hits this object's collider, spawns TorpedoPrefab at x 40 and the clicked
 * height with a random depth, at most once per half second.
 */
using UnityEngine;

public class MilitaryThemeTorpedy : MonoBehaviour {

	public GameObject TorpedoPrefab;	
	
	float TorpedoFiredTimer;
	
	void Start () {
	
	}

	void Update () {

		if ( Input.GetMouseButtonDown (0) ) {
						RaycastHit hit = new RaycastHit();
						if (collider.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 10000f)) {
								if (Time.time > TorpedoFiredTimer + 0.5f) {
										// The timer is stamped before the prefab check, so an
										// accepted click starts the cooldown even when nothing
										// spawns.
										TorpedoFiredTimer = Time.time;
										if( TorpedoPrefab != null ) {
											Vector3 StartPos = Vector3.zero;
											StartPos.x = 40.0f;
											StartPos.y = hit.point.y;
											StartPos.z = Random.Range( 0.0f, 40.0f );
											Instantiate( TorpedoPrefab, StartPos, Quaternion.identity );
										}

								}
						}
				}
	}
}
