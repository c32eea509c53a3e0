using UnityEngine;

public class ShiftSwiatla : MonoBehaviour {
	Vector2 offset;
	
	// Use this for initialization
	void Start () {
	
	
	}
	
	// Update is called once per frame
	void Update () {
    // The offset is applied before it advances, so each frame shows the previous step.
    renderer.material.SetTextureOffset ("_Swiatlo", offset);
	offset.x  += Time.deltaTime * 0.06f;
	offset.y += Time.deltaTime * 0.03f;
	
	
	
	if(offset.x > 1)
	{
		// Wrapping keeps the offset small. A full cycle takes about 16.7 s on x and 33.3 s on y.
		offset.x--;
	}
	
	if(offset.y > 1)
	{
		offset.y--;
	}
	
	}
}
