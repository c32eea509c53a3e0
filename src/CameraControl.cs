/*
 * Moves and zooms the main camera. Pinch gestures change zoom, clamped to 0..2, which narrows the
 * field of view. In camera type 0 the camera drifts toward one of the positions registered through
 * AddTarget, picked by a random id that is rerolled every 20 to 60 seconds. LateUpdate empties the
 * target list after using it, so AddTarget must be called every frame before LateUpdate runs.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

  public static CameraControl instance;
  private Vector3 zero_pos;
  private Vector3[] targets;
  private int targets_no = 0;
  
  private bool twoTouches;
  private float touch_distance;
  public float zoom;
  
  private int target_fish_id;
  
  [HideInInspector]
  public Vector3 static_camera_target;    
  
	// Use this for initialization
	void Awake () {
        if (instance != null)
		{         
            Debug.Log("Error:  Already an instance of a manager.  Should only be one",this);
		}
        instance = this;
        
        targets = new Vector3[10];
        targets_no = 0;
	}
	
	// Use this for initialization
	void Start () {
        zero_pos = this.transform.position;
        Invoke("LosujNowyTarget", 0);
	}
    
    void LosujNowyTarget()
    {
        // Range with ints excludes 20, so ids run 0..19. LateUpdate maps the id onto the
        // registered targets by modulo; for example, id 13 with 4 targets picks index 1.
        target_fish_id = UnityEngine.Random.Range(0, 20);
        Invoke("LosujNowyTarget", UnityEngine.Random.Range(20.0F, 60.0F));
    }
	
	// Update is called once per frame
	void Update () {
	    	    
        // This block runs before the start block, so the frame in which two touches appear only
        // records the distance. Each later frame moves zoom 3% of the way toward 0.07 per pixel of
        // change, so fingers spreading 100 pixels add 0.21.
        if (twoTouches && Input.touchCount == 2)
        {
            float new_distance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
            
            zoom = Mathf.Lerp(zoom, zoom + (new_distance - touch_distance) * 0.07F, 0.03F );
           
            touch_distance = new_distance;
            
        }
        
        if (Input.touchCount == 2 && twoTouches == false)
        {
            twoTouches = true;
            touch_distance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
        }        
        
        if (Input.touchCount != 2 && twoTouches)
        {
            twoTouches = false;
        }        
	}
    
    void LateUpdate()
    {
        zoom = Mathf.Clamp(zoom, 0, 2);
        
        if (Platform.isIPAD())
        {
            if (UnityEngine.Camera.main.pixelWidth < UnityEngine.Camera.main.pixelHeight)
            {
                // At zoom 2 the field of view narrows from 16 to 10 degrees.
                UnityEngine.Camera.main.fieldOfView = 16 - zoom*3;
            }
            else
            {
                UnityEngine.Camera.main.fieldOfView = 16 - zoom*3;
            }
        }
        else
        {
            if (UnityEngine.Camera.main.pixelWidth < UnityEngine.Camera.main.pixelHeight)
            {
                UnityEngine.Camera.main.fieldOfView = 16 - zoom*3;
            }
            else
            {
                UnityEngine.Camera.main.fieldOfView = 14.6f - zoom*3;
            }
        }
        
        Vector3 pos2move = Vector3.zero;
        
        if (SaveGame.CameraType == 0)
        {
            if (targets_no > 0)
            {
                pos2move = targets[target_fish_id % (targets_no)];
            }
            // With no targets registered this frame, the camera aims at the origin while keeping
            // its starting depth.
            pos2move.z = zero_pos.z;
            static_camera_target = pos2move;       
        }
        
        if (SaveGame.CameraType == 1)
        {
            // This takes a point halfway from the origin to static_camera_target and then doubles
            // x, so x matches the target while y is half of it.
            pos2move = Vector3.Lerp(pos2move, static_camera_target, 0.5f);
            pos2move.x *= 2;
            pos2move.z = zero_pos.z;
        }
        
        // The camera covers 3% of the remaining distance each frame, so it eases in rather than
        // snapping.
        this.transform.position = Vector3.Lerp(this.transform.position, pos2move, 0.03f);
        
        targets_no = 0;
        
        Vector3 new_pos = this.transform.position;
        
        // On iPad, y is fixed at 18.5; in landscape, x is also fixed at 0.
        if (Platform.isIPAD())
        {
            if (UnityEngine.Camera.main.pixelWidth < UnityEngine.Camera.main.pixelHeight)
            {    
                new_pos.x = Mathf.Clamp(new_pos.x, -16, 16);
                new_pos.y = Mathf.Clamp(new_pos.y, 18.5f, 18.5f);
            }
            else
            {    
                new_pos.x = Mathf.Clamp(new_pos.x, -0, 0);
                new_pos.y = Mathf.Clamp(new_pos.y, 18.5f, 18.5f);
            }
        }
        else
        {
            if (UnityEngine.Camera.main.pixelWidth < UnityEngine.Camera.main.pixelHeight)
            {    
                // Bounds widen with zoom; at zoom 2, portrait x ranges over -26..26.
                new_pos.x = Mathf.Clamp(new_pos.x, -19 - zoom*3.5f, 19 + zoom*3.5f);
                new_pos.y = Mathf.Clamp(new_pos.y, 18.5f - zoom*3.5f, 18.5f + zoom*3.5f);
            }
            else
            {    
                new_pos.x = Mathf.Clamp(new_pos.x, -0 - zoom*5, 0 + zoom*5);
                new_pos.y = Mathf.Clamp(new_pos.y, 18.5f - zoom*4, 22.5f + zoom*4);
            }
        }
        this.transform.position = new_pos;
    }
    
    
    public void AddTarget(Vector3 target)
    {
        targets[targets_no] = target;
        targets_no++;
        // Capping at 9 keeps the ten-slot array in range, but once nine targets are stored each
        // further call overwrites slot 9.
        targets_no = Mathf.Clamp(targets_no,0,9);
        
    }
}
