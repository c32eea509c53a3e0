/*
 * Shifts Eye toward the nearest fish by the offset divided by 160, so a fish 16 units to the right
 * moves it 0.1.
 */
using UnityEngine;

public class EyeFollower : MonoBehaviour {
	
	public GameObject Eye;

	// Update is called once per frame
	void Update () 
	{
        Vector3 target = TSingleton<iQuariumPopulation>.singleton.GetNearestFishPosition(this.gameObject.transform.position) - transform.position;

        Eye.transform.localPosition = new Vector3(target.x/160,target.y/160,Eye.transform.localPosition.z); 
	}
}
