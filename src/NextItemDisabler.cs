/*
 * When saved points exceed _PointsThreshold, recenters the text and disables the collider so the
 * button cannot be hit; equal points leave it enabled.
 */
using UnityEngine;

public class NextItemDisabler : MonoBehaviour {
	
	public int _PointsThreshold;
	public TextMesh _Text;
	public Collider _Collider;
	
	// Use this for initialization
	void Start () {
		if (SaveGame.Points > _PointsThreshold) {
			Debug.Log ("Disabling Next Item button");
			_Text.anchor = TextAnchor.MiddleCenter;
			_Text.transform.localPosition = new Vector3 (0, .15f, 0);
			_Collider.enabled = false;
		}
	}
	
}
