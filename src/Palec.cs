/*
 * Drives an on-screen pointer object that follows a held mouse or touch, plays looping bubble
 * audio and particles while held in plain gameplay, and counts long holds as play sessions. Awake
 * registers the single instance and subscribes to menu and food events, which OnDestroy removes.
 * state becomes 1 after a short hold and returns to 0 on release or in any menu mode.
 */
using UnityEngine;
using System;

public class Palec : MonoBehaviour
{               
    public static Palec instance;
    public float _PukPichStart;
    public float _PukPichEnd = 1.0f;
    public int state = 0;
    public AudioSource _AudioBubbles;

    private float m_fPutSampleTime;
    private ParticleEmitter m_COEmiter = null;
    private int hold_counter = 0;

    public static event Action<int> EventPlayedWithFish;

    void Awake()
    {
        if (instance != null) {
            Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
        }
        instance = this;
        state = 0;
        
        GameMenu.EventGameplayBtnDown += EvGameplayBtnDown;
        FoodManager.EventFoodDropped += EvFoodDropped;
    }
    
    
    void OnDestroy()
    {
        GameMenu.EventGameplayBtnDown -= EvGameplayBtnDown;
        FoodManager.EventFoodDropped -= EvFoodDropped;
    }
                                   	
    void Start()
    {
        m_COEmiter = GetComponent<ParticleEmitter>();
    }

    void Update()
    {
        if (Input.GetMouseButton(0) && _AudioBubbles.isPlaying)
        {
            // A playback time lower than last frame's means the loop wrapped, so each repeat gets
            // a fresh random pitch between the two fields.
            if (_AudioBubbles.time < m_fPutSampleTime)
            {
                _AudioBubbles.pitch = UnityEngine.Random.Range(_PukPichStart, _PukPichEnd);
            }
            m_fPutSampleTime = _AudioBubbles.time;
        }

        if (Input.GetMouseButtonUp(0)) 
        {            
            _AudioBubbles.loop = false;
            m_COEmiter.emit = false;         
        }
        
        RaycastHit hit;
		if(GameMenu.instance.MoveItemsMode && Input.GetMouseButtonDown(0)){
		    // Only colliders on layer 14 are hit; BroadcastMessage reaches the object and its
		    // children, and a missing Grabbed handler is not an error.
		    if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1<<14))
			{
				hit.transform.gameObject.BroadcastMessage("Grabbed", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if( Input.GetMouseButton(0) && !GameMenu.instance.MenuMode )
		{
			// ScreenToWorldPoint treats z as the distance from the camera, so the pointer stays
			// 130 units in front of it.
			transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 130));
			CameraControl.instance.static_camera_target = transform.position;
		}
        if (Input.GetMouseButton(0) && !GameMenu.instance.KarmienieMode && !GameMenu.instance.MoveItemsMode && !GameMenu.instance.MenuMode)
        {
            transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 130));
            CameraControl.instance.static_camera_target = transform.position;
            // Counts frames, not seconds: after 26 held frames state is 1, and on frame 401 the
            // counter resets, the play statistic rises and listeners get its new total, while
            // state stays 1.
            hold_counter++;
            if(hold_counter > 25)
                state = 1;

            if (hold_counter > 400)
            {
                hold_counter = 0;
                SaveGame.Statistics_PlayWith++;
                if(EventPlayedWithFish != null)
                {
                    EventPlayedWithFish(SaveGame.Statistics_PlayWith);
                }
            }
        }
        else
        {
            state = 0;
            hold_counter = 0;
        }
    }
    
    void EvGameplayBtnDown()
    {
        if (GameMenu.instance && !GameMenu.instance.KarmienieMode && GameMenu.instance && !GameMenu.instance.MoveItemsMode && GameMenu.instance && !GameMenu.instance.MenuMode)
        {
            m_COEmiter.emit = true;
            _AudioBubbles.Stop();
            _AudioBubbles.loop = true;
            _AudioBubbles.Play();
            m_fPutSampleTime = _AudioBubbles.timeSamples;
        }
    }

    void EvFoodDropped(GameObject goFood)
    {
        transform.position = goFood.transform.position;
        m_COEmiter.emit = true;
    }
}
