/*
 * Drives a bonus box that drops into the scene either from a daily random draw or when DropBox is
 * called while it is idle. The state goes from idle to falling in DropBox. It reaches waitForClick
 * through hitTheGround and a delayed StopBubbles. A click ray hitting this object moves it to
 * fadeOut, and it returns to idle once the material alpha runs out. The static instance lets other
 * code call DropBox.
 */
using System;
using UnityEngine;

public enum BoxState
{
	idle,
	falling,
	waitForClick,
	fadeOut
}

public class Bonus : MonoBehaviour 
{
	public Vector3  StartPosition;
	public float 	maxSpeed;
	private BoxState state;
	private float speed;
	private Vector2 offset;
	private Vector2 scales;
	private Vector2 sizeAngles;
	private Quaternion startLocalRotation;
	private Quaternion startLocalRotationJoint;
	
	public GameObject joint;
	public ParticleEmitter BombelkiWpadanie;
	public ParticleEmitter BombelkiBonus;
	public ParticleEmitter Piasek1;
	public ParticleEmitter Piasek2;
	public int probabilityFactor;
	public int points = 100;
	public SkinnedMeshRenderer meshRenderer;
	public static Bonus instance;
	
	private bool groundHitted;
	
	void Awake()
	{
		startLocalRotationJoint = joint.transform.localRotation;
		startLocalRotation = transform.localRotation;
		instance = this;
		Invoke("Lottery", 1);
	}
		
	void Lottery()
	{
		int _oldTimeStamp = PlayerPrefs.GetInt("TimeStamp", 0);
		// Encodes the local date as year*10000 + month*100 + day. It is stored before the
		// comparison, so only the first call on a given day can roll.
		int _newTimeStamp = (DateTime.Now.Year * 100 + DateTime.Now.Month) * 100 + DateTime.Now.Day;
		
		PlayerPrefs.SetInt("TimeStamp", _newTimeStamp);
		if (_newTimeStamp != _oldTimeStamp)
		{
			// Random.value times probabilityFactor, truncated, equals 1 only for values in
			// [1/probabilityFactor, 2/probabilityFactor). With a factor of 10 that is roughly one
			// chance in ten.
			int losowanie = (int)(UnityEngine.Random.value*probabilityFactor);
			if (losowanie == 1 && !Tutorial.instance.isTutorial())
			{
				DropBox(100);
			}
		}
	}
	
	void Update()
	{
		switch (state)
		{
			case BoxState.idle:
			break;
			
			case BoxState.falling:
			moveBox();
			break;
			
			case BoxState.waitForClick:
			waitForClick();
			break;
			
			case BoxState.fadeOut:
			fadeOut();
			break;
		}
		shiftOfLight();
	}

	void waitForClick()
	{
		if (UnityEngine.Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0));
			RaycastHit[] hits = Physics.RaycastAll(ray);
			foreach(RaycastHit hit in hits)
			{
				if (hit.transform == transform)
				{
					GivePoints();
					break;	
				}					
			}	
		}
	}
	
	
	void moveBox()
	{
		// speed is applied per frame, not scaled by time. DropBox sets it to -maxSpeed and
		// hitTheGround sets it to zero.
		transform.position = new Vector3(transform.position.x, transform.position.y + speed, transform.position.z);
		
		Quaternion r = startLocalRotation;
		r.x += (Mathf.Sin(Time.realtimeSinceStartup))* 0.1f;
		transform.localRotation = r;

		// groundHitted stops hitTheGround from repeating, because the state stays falling until
		// StopBubbles runs.
		if (transform.position.y <= 2 && !groundHitted)
		{
			hitTheGround();
		}
		
	}
	
	
	void hitTheGround()
	{
		groundHitted = true;
		speed = 0f;
		
		BombelkiWpadanie.emit = false;
		BombelkiBonus.emit = true;
		Piasek1.emit = true;
		Piasek2.emit = true;
		Piasek1.transform.position = transform.position;
		Piasek2.transform.position = transform.position;
		animation.Play("OpenBox");				
		
		// The switch to waitForClick happens only after this delay, equal to the minimum particle
		// energy of BombelkiBonus.
		Invoke("StopBubbles",BombelkiBonus.minEnergy );
	}
	
	
	public void DropBox(int aPoints)
	{
		// Calls in any other state are ignored, so a box already on screen is not restarted.
		if (state == BoxState.idle)
		{
			animation.Stop();
			animation.playAutomatically = false;
			joint.transform.localRotation = startLocalRotationJoint;
			points = aPoints;
			groundHitted = false;
			state = BoxState.falling;
			BombelkiWpadanie.emit = true;
			BombelkiBonus.emit = false;
			Piasek1.emit = false;
			Piasek2.emit = false;

			transform.position = StartPosition;
			transform.localRotation = startLocalRotation;
			
			speed = -maxSpeed;
		}
	}
	
	void GivePoints()
	{
		BombelkiWpadanie.emit = false;
		BombelkiBonus.emit = false;
		Piasek1.emit = false;
		Piasek2.emit = false;
		state = BoxState.fadeOut;
		GameMenu.instance.ShowPointsPopup(points);
		SaveGame.AddPoints(points);
		TSingleton<IDCloudManager>.singleton.SendDataToCloud();
	}

	void fadeOut()
	{
		Color color = meshRenderer.material.GetColor("_Color");
		
		// Starting from alpha 1, about 100 frames pass before alpha drops under 0.01. It is then
		// reset to 1 so the next drop is visible.
		color.a -= 0.01f;
		
		if (color.a < 0.01f)
		{
			color.a = 1.0f;
			
			BombelkiWpadanie.emit = false;
			BombelkiBonus.emit = false;
			Piasek1.emit = false;
			Piasek2.emit = false;

			transform.position = StartPosition;
			
			state = BoxState.idle;
		}		
		
		meshRenderer.material.SetColor("_Color", color);
	}
	
	void StopBubbles()
	{
		BombelkiWpadanie.emit = false;
		BombelkiBonus.emit = false;
		Piasek1.emit = false;
		Piasek2.emit = false;
		
		state = BoxState.waitForClick;
		animation.Play("DirftBox");		
		animation.playAutomatically = true;
	}
		
	void shiftOfLight()
	{
		meshRenderer.material.SetTextureOffset("_Swiatlo",offset);
		// Offsets wrap back into 0..1. x completes a cycle every 500 frames and y every 1000.
		offset.x += 0.002f;
		offset.y += 0.001f;
		if (offset.x > 1) offset.x--;
		if (offset.y > 1) offset.y--;
	}
	
	void OnApplicationPause(bool aPause)
	{
		// Rolling again on resume lets a new day be detected without restarting the app.
		if (!aPause)
		{
			Invoke("Lottery", 1);
		}
	}	
}
