/*
 * On a left click that hits this object's collider, spawns BombPrefab at height 50 above the
 * clicked x with a random depth, at most once per half second.
 */
using UnityEngine;

public class MilitaryThemeBomby : MonoBehaviour {
	
	public GameObject BombPrefab;

	float BombFiredTimer; 
	float TorpedoFiredTimer;

	void Start () {

	}

	void Update () {

		if (Input.GetMouseButtonDown (0)) {
						RaycastHit hit = new RaycastHit ();
						if (collider.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 10000f)) {
								if (Time.time > BombFiredTimer + 0.5f) {
										BombFiredTimer = Time.time;
										if( BombPrefab != null ) {
											Vector3 StartPos = Vector3.zero;
											StartPos.x = hit.point.x;
											StartPos.y = 50f;
											// Only x follows the click; z is picked anywhere in 0
											// to 40.
											StartPos.z = Random.Range( 0.0f, 40.0f );
											Instantiate( BombPrefab, StartPos, Quaternion.identity );
										}
								}
						}
				}
	}
}
