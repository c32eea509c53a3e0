/*
 * Drives one aquarium fish each frame. Update reads whisker raycasts and the current AI state,
 * reacts to the finger, food, user actions and hiding places by sending transition events, and
 * sets speed and turn targets. UpdateFish then eases those targets into rotation and position,
 * clamps the fish into a box, registers it with the camera and blends its animations. The fish
 * keeps its own list of food objects, filled by a random roll on each food-creation event and
 * emptied on food loss or after eating. TheTarget trails los_poz, the chosen destination, and the
 * vector to it drives steering. Position persists per _FishID in PlayerPrefs, and Init must run to
 * load it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FishAI : MonoBehaviour {

	/// <summary>
	/// Static events shared by every fish; each raiser checks for null before invoking, so having
	/// no subscribers is allowed.
	/// </summary>
	public static event Action<GameObject> EventFishCatchedFood;
	public static event Action<FishAI> EventFishAteAphrodisiac;
	public static event Action<FishAI> EventFishStart;
	public static event Action<FishAI> EventFishDestroyed;
	
	public int 				_FishID;
	public GlitterControl 	_GlitterControl;

	/// <summary>
	/// AkutalnyTimer and AkutalneAI are copied from the current state on every Update; nothing in
	/// this class reads them back.
	/// </summary>
	public float AkutalnyTimer;
	public string AkutalneAI;

	/// <summary>
	/// Each Randomizer is updated once per Update and sampled for forward speed, turn strength and
	/// the pitch blend rate respectively.
	/// </summary>
	public Randomizer RandPredkosci;
	public Randomizer RandSkrecania;
	public Randomizer RandPoziomu;
	
	/// <summary>
	/// kierunek_dryfu is only set in DryfujDoCelu; UpdateFish adds it, scaled by sila_dryfu, to the
	/// position every frame.
	/// </summary>
	public Vector3 kierunek_dryfu;
	
	/// <summary>
	/// kierunek_ruchu is the travel direction and kierunek_patrzenia the facing; they differ while
	/// the fish backs away from an obstacle, and kierunek_ruchu decays toward zero by 1.5% per
	/// UpdateFish.
	/// </summary>
	public Vector3 kierunek_ruchu;
	public Vector3 kierunek_patrzenia;

	public float predkosc_ruchu;
	public float predkosc_ruchu_target;

	public float Speeeed;
	public float Speeeed_target;
	public float Speeeed_Celowania;
	public float Speeeed_Celowania_target;
	
	/// <summary>
	/// blokada freezes PlynDoPrzodu's decisions for blokada_time seconds after a backing-off move;
	/// Update clears it once that time runs out.
	/// </summary>
	private bool blokada;
	
	private bool palec_active;
	
	/// <summary>
	/// Whisker results from UpdateWasy: true means that ray hit something within its length.
	/// </summary>
	private bool probe_forward_near;
	private bool probe_forward;
	private bool probe_forward_left, probe_forward_right;
	private bool probe_left, probe_right;
	private int probe_blocked_counter;

	private float up_axis_rotation;
	private float right_axis_rotation;
	private float blokada_time;
	private float jedzenie_w_zasiegu_timer;
	
	private float next_losowanie_celu;
	private float timer_rozgladania;
	private float timer_plywania;
	
	private Vector3 probe_ray_forward;
	private Vector3 probe_ray_forward_left;
	private Vector3 probe_ray_forward_right;
	private Vector3 probe_ray_left, probe_ray_right;
	
	/// <summary>
	/// TheTarget is the smoothed aim point that trails los_poz in UpdateTarget; delta is the vector
	/// from the fish to TheTarget, taken once per Update before the state blocks run.
	/// </summary>
	private Vector3 TheTarget;
	private Vector3 los_poz;
	private Vector3 delta;
	private float predkosc_ruchu_reset;

	private Transform m_COTransform;

	private GameObject MiejsceDoUkrycia;

	private StateMachine SM;
	private Inertia sila_dryfu;
	private Inertia up_axis_rotation_inertia, right_axis_rotation_inertia;
	private Inertia speed_impulse;

	/// <summary>
	/// Ceiling for _normalne_plywanie_speed, rolled once in Awake between 1 and 3; every later
	/// random roll of that speed is capped by it.
	/// </summary>
	float _max_normalne_plywanie_speed_w_sesji;
	
	/// <summary>
	/// Rotation slerp ramp: at 1 the facing blends 45% per frame. ResetSlerp lowers it to 0.05 and
	/// UpdateFish raises it by 0.02 per frame, so full turning returns after 48 frames (0.05 + 48 ×
	/// 0.02 = 1.01).
	/// </summary>
	private float rotation_slerp = 1.0f;
	
	private float _normalne_plywanie_speed = 1.0f;
	
	/// <summary>
	/// Food this fish chose to pursue; each fish keeps its own subset, filled in EvFoodCreated and
	/// pruned in EvFoodLost and ZjedzJedzenie.
	/// </summary>
	private List<GameObject> _jedzenia_w_akwarium = new List<GameObject>();

	/// <summary>
	/// Caches the transform and creates the helper objects before OnEnable or Update use them;
	/// OnEnable reads m_COTransform, so it must be set here.
	/// </summary>
	void Awake()
	{
		_max_normalne_plywanie_speed_w_sesji = UnityEngine.Random.Range(1.0f, 3.0f);

		m_COTransform = transform;
		up_axis_rotation_inertia = new Inertia();
		right_axis_rotation_inertia = new Inertia();
		sila_dryfu = new Inertia();
		speed_impulse = new Inertia();
		SM = new StateMachine();

		palec_active = false;

		// Paired with the unsubscribe in OnDestroy so a destroyed fish is no longer called on
		// resume.
		MainLoop.EventOnApplicationResume += EvOnApplicationResume;
	}

	void OnDestroy()
	{
		MainLoop.EventOnApplicationResume -= EvOnApplicationResume;

		if (EventFishDestroyed != null)
			EventFishDestroyed(this);
	}

	void Start () 
	{
		InitAnimations();
		
		kierunek_ruchu = Vector3.zero;
		kierunek_dryfu = Vector3.zero;
		kierunek_patrzenia = new Vector3(-1,0,0);
		predkosc_ruchu = 0;
		blokada = false;

		// The first random destination roll comes 10 seconds after start; later rolls are 10 to 30
		// seconds apart.
		next_losowanie_celu = 10.0f;

		if (_GlitterControl)
			_GlitterControl.EvFishStart();

		if (EventFishStart != null)
			EventFishStart(this);
	}

	void OnEnable()
	{
		// Both directions are aligned with the current facing so UpdateFish's slerp toward
		// kierunek_patrzenia starts from the present heading.
		kierunek_ruchu = m_COTransform.forward;
		kierunek_patrzenia = m_COTransform.forward;
		// Food events are subscribed only while enabled, so a disabled fish adds no food to its
		// list.
		Jedzenie.EventFoodLost += EvFoodLost;
		Jedzenie.EventFoodCreated += EvFoodCreated;
	}

	void OnDisable()
	{
		Jedzenie.EventFoodLost -= EvFoodLost;
		Jedzenie.EventFoodCreated -= EvFoodCreated;
	}

	void OnApplicationPause(bool bPause) {
		if (bPause)
			SavePos();
	}

	void EvFoodCreated(GameObject jedzenie)
	{
		// The chance of tracking a new food falls with the extra-fish count, clamped to 1–4. For
		// example, 0 extra fish gives 1/1, so every food is kept; 3 gives 1/3; 10 is clamped to 4
		// and gives 0.25.
		float roll_chance = 1.0f / Mathf.Max(1, Mathf.Clamp(iQuariumPopulation.singleton.NumExtraFish, 1, 4));
		if (UnityEngine.Random.value <= roll_chance)
			_jedzenia_w_akwarium.Add(jedzenie);
	}

	void EvFoodLost(GameObject jedzenie)
	{
		// Removes the first match and stops; food that this fish never rolled for is simply not
		// found.
		for (int i = 0; i != _jedzenia_w_akwarium.Count; ++i)
		{
			if (_jedzenia_w_akwarium[i] == jedzenie)
			{
				_jedzenia_w_akwarium.RemoveAt(i);
				return;
			}
		}
	}

	void Update () 
	{
		// UpdateTarget runs first so TheTarget has moved before delta is taken below, and
		// UpdateWasy refreshes the whiskers before any state block reads them.
		UpdateTarget();
		SM.update();

		AkutalneAI = SM.getCurrentState().Nazwa;
		AkutalnyTimer = SM.getCurrentState().timer_w_tym_stanie;
			
		UpdateWasy();

		RandPredkosci.Update();
		RandSkrecania.Update();
		RandPoziomu.Update();
		
		sila_dryfu.Update();
		speed_impulse.Update();
		delta = TheTarget - m_COTransform.position;

		

		if (blokada_time > 0.0f)
			blokada_time -= Time.deltaTime;
		else
			blokada = false;
		
		//Palec
		if (Palec.instance)
			if (Palec.instance.state == 1)
		{
			
			// While the finger is down, palec_dotyka is sent every frame. Once it lifts,
			// palec_koniec is sent a single time because palec_active is cleared first. With no
			// Palec instance, neither event is sent.
			SM.processEvent(transitionEvent.palec_dotyka);
			palec_active = true;
		}else if (palec_active==true)
		{
			palec_active = false;
			SM.processEvent(transitionEvent.palec_koniec);
		}

		// Each state block re-reads the current state, so if an event sent earlier in this frame
		// changes it, a later block can also run in the same frame.
		if (SM.getCurrentState().state_id == aiStateID.normalne_plywanie)
		{
			Speeeed_target = _normalne_plywanie_speed * 0.8f;
			Speeeed_Celowania_target = Mathf.Max(_normalne_plywanie_speed * 0.7f, 1.2f);

			PlynDoPrzodu();

			// Any food in this fish's list pulls it out of idle swimming.
			if (_jedzenia_w_akwarium.Count > 0)
				SM.processEvent(transitionEvent.wpadlo_jedzenie);


			// next_losowanie_celu counts down only in this state and in rozglada_sie, so time
			// spent in other states does not bring the next random destination closer.
			if (next_losowanie_celu >= 0.0f)
			{
				next_losowanie_celu -= Time.deltaTime;

				if (next_losowanie_celu <= 0.0f)
				{
					next_losowanie_celu = UnityEngine.Random.Range(10.0f, 30.0f);
					TargetLosuj();

					if (UnityEngine.Random.value > 0.8f)
					{
						// There is a 20% chance per roll to re-pick the cruising speed, capped by
						// the per-session maximum: a roll of 2.7 with a cap of 1.9 gives 1.9.
						_normalne_plywanie_speed = Mathf.Min(UnityEngine.Random.Range(1.0f, 3.0f), _max_normalne_plywanie_speed_w_sesji);
					}
				}
			}

			if (AkcjeUzytkownika.instance)
			{
				if (AkcjeUzytkownika.instance.isUciekaj())
				{
					// Hiding starts only if a hide place was returned; with none, the fish keeps
					// its current state.
					MiejsceDoUkrycia = AkcjeUzytkownika.instance.getRandomHidePlace();
					
					if (MiejsceDoUkrycia)
						SM.processEvent(transitionEvent.natarczywe_pukanie);
				}

				if (AkcjeUzytkownika.instance.isHook())
				{
					SM.processEvent(transitionEvent.pukanie_w_szybke2x);
				}
				
				if (AkcjeUzytkownika.instance.isPogon())
				{
					TargetLosuj();
					SM.processEvent(transitionEvent.pukanie_w_szybke);
				}
			}
		}

		if (SM.getCurrentState().state_id == aiStateID.rozglada_sie)
		{
			Speeeed_target = 1.0f;
			Speeeed_Celowania_target = Mathf.Max(_normalne_plywanie_speed * 1.0f, 1.5f);

			PatrzNaCel();

			if (_jedzenia_w_akwarium.Count > 0)
				SM.processEvent(transitionEvent.wpadlo_jedzenie);

			if (next_losowanie_celu >= 0.0f)
			{
				next_losowanie_celu -= Time.deltaTime;

				if (next_losowanie_celu <= 0.0f)
				{
					next_losowanie_celu = UnityEngine.Random.Range(10.0f, 30.0f);
					TargetLosuj();
				}
			}

			if (AkcjeUzytkownika.instance)
			{
				if (AkcjeUzytkownika.instance.isUciekaj())
				{
					MiejsceDoUkrycia = AkcjeUzytkownika.instance.getRandomHidePlace();
					
					if (MiejsceDoUkrycia)
						SM.processEvent(transitionEvent.natarczywe_pukanie);
				}
				
				if (AkcjeUzytkownika.instance.isPogon())
				{
					TargetLosuj();
					SM.processEvent(transitionEvent.pukanie_w_szybke);
				}
				
				if (AkcjeUzytkownika.instance.isHook())
				{
					SM.processEvent(transitionEvent.pukanie_w_szybke2x);
				}
			}
		}

		if (SM.getCurrentState().state_id == aiStateID.plynie_do_palca)
		{
			Speeeed_target = 1.8f;
			Speeeed_Celowania_target = 1.8f;
			speed_impulse.SetValue(0.1f);
			
			PlynDoPrzodu();
			
			TheTarget = Palec.instance.transform.position;
			los_poz = Palec.instance.transform.position;
		
			// The finger is measured in x and y only, with z zeroed. Closer than 3 sends
			// palec_blisko, and in patrzy_na_palec farther than 9 sends palec_daleko, leaving a
			// 3–9 band where neither event is sent.
			Vector3 delta_p = m_COTransform.position - los_poz;
			delta_p.z = 0;
			
			if (delta_p.magnitude < 3)
				SM.processEvent(transitionEvent.palec_blisko);
		}

		if (SM.getCurrentState().state_id == aiStateID.patrzy_na_palec)
		{
			Speeeed_target = 3.0f;
			Speeeed_Celowania_target = 2.0f;

			PatrzNaCel();
			DryfujDoCelu();

			TheTarget = Palec.instance.transform.position;
			los_poz = Palec.instance.transform.position;
		
			Vector3 delta_p = m_COTransform.position - los_poz;
			delta_p.z = 0;
			if (delta_p.magnitude > 9)
			{
				SM.processEvent(transitionEvent.palec_daleko);
			}
		}
		
		if (SM.getCurrentState().state_id == aiStateID.plynie_do_jedzenia)
		{
			PlynDoPrzodu();
			Speeeed_target = 1.25f;
			Speeeed_Celowania_target = 2.0f;
			speed_impulse.SetValue(0);
			
			GameObject nearest_food = GetNearestJedzenie();
			if (nearest_food != null)
			{
				Vector3 nearest_food_pos;
				// Food is aimed at a point one unit below its position, and all distance checks
				// use that point.
				nearest_food_pos = nearest_food.transform.position + Vector3.down * 1.0f;

				los_poz = nearest_food_pos;
				float dist = Vector3.Distance(nearest_food_pos, m_COTransform.position);
					
				// Speed scales with distance between 10 and 50. At 30 units t is 0.5, giving
				// Speeeed_target 3.125 and an aiming target of 3.5; at 10 or less the targets stay
				// at 1.25 and 2.0.
				float t = Mathf.InverseLerp(10.0f, 50.0f, dist);
				Speeeed_target = Mathf.Lerp(1.25f, 5.0f, t);
				Speeeed_Celowania_target = Mathf.Lerp(2.0f, 5.0f, t);
				
				// Within 10 units a coin flip picks which event to send, on every frame this state
				// lasts; within 2 units the food is eaten straight from this state.
				if (dist < 10.0f)
				{
					if (UnityEngine.Random.value > 0.5f)
						SM.processEvent(transitionEvent.jedzenie_w_zasiegu);
					else
						SM.processEvent(transitionEvent.zjada);
				}

				if (dist < 2.0f)
					ZjedzJedzenie(nearest_food);
			}
			else
			{
				SM.processEvent(transitionEvent.brak_jedzenia);
				TargetLosuj();
			}
		}

		if (SM.getCurrentState().state_id == aiStateID.plynie_do_ciekawego)
		{
			PlynDoPrzodu();
			Speeeed_target = 2.3f;
			Speeeed_Celowania_target = 4.5f;
			speed_impulse.SetValue(0);

			Vector3 pos = AkcjeUzytkownika.instance.getNearestCiekawe(m_COTransform.position);
			TheTarget = pos;
			los_poz = pos;
			Vector3 nearest_ciekawe_pos = pos;
			los_poz = nearest_ciekawe_pos;
			
			// Within 6 units the fish slows to 80% and aims 50% harder; within 1.5 units it sends
			// palec_koniec.
			if (Vector3.Distance(nearest_ciekawe_pos, m_COTransform.position) < 6.0f)
			{
				Speeeed_target = Speeeed_target * 0.8f;
				Speeeed_Celowania_target = Speeeed_Celowania_target * 1.5f;
			}
			
			if (Vector3.Distance(nearest_ciekawe_pos, m_COTransform.position) < 1.5f)
				SM.processEvent(transitionEvent.palec_koniec);
		}

		if (SM.getCurrentState().state_id == aiStateID.patrzy_na_jedzenie)
		{
			Speeeed_target = 3.0f;
			Speeeed_Celowania_target = 1.5f;

			GameObject nearest_food = GetNearestJedzenie();
			if (nearest_food != null)
			{
				Vector3 nearest_food_pos;
				nearest_food_pos = nearest_food.transform.position + Vector3.down * 1.0f;
				// This is the angle between facing and the food. Under 60° and closer than 35
				// units, the fish slows to 0.5; under 15°, it sends zjada.
				float angle = Vector3.Angle(m_COTransform.forward, (nearest_food_pos - m_COTransform.position).normalized);

				if (angle < 60.0f && Vector3.Distance(nearest_food_pos , m_COTransform.position) < 35.0f)
					Speeeed_target = 0.5f;

				los_poz = nearest_food_pos;

				PatrzNaCel();
				if (angle < 15.0f)
					SM.processEvent(transitionEvent.zjada);
			}
			else
			{
				SM.processEvent(transitionEvent.brak_jedzenia);
				TargetLosuj();
			}
		}

		if (SM.getCurrentState().state_id == aiStateID.zjada_pokarm)
		{
			Speeeed_target = 5.0f;
			Speeeed_Celowania_target = 4.0f;
			speed_impulse.SetValue(0.5f);

			PlynDoPrzodu();

			GameObject nearest_food = GetNearestJedzenie();

			if (nearest_food != null)
			{
				Vector3 nearest_food_pos;
				nearest_food_pos = nearest_food.transform.position + Vector3.down * 1.0f;

				// Eats within 3 units here, wider than the 2 units used while swimming to food.
				if (Vector3.Distance(nearest_food_pos , m_COTransform.position) < 3.0f)
				{
					ZjedzJedzenie(nearest_food);
					SM.processEvent(transitionEvent.zjedzony);
				}
			}
		}

		if (SM.getCurrentState().state_id == aiStateID.bezpieczne_miejsce)
		{
			PlynDoPrzodu();
			Speeeed_target = 3.0f;
			Speeeed_Celowania_target = 2.0f;
			los_poz = new Vector3 (-30,30,27);
		}
		
		if (SM.getCurrentState().state_id == aiStateID.zdenerwowana)
		{
			Speeeed_target = 1.0f;
			// A fresh random impulse of 2 to 4 is set every frame in this state.
			speed_impulse.SetValue(UnityEngine.Random.Range(2.0f, 4.0f));
			
			PlynDoPrzodu();
		}
	
											//to na wypadek jakby przedmiot wpadł przed wykonaniem tego scriptu
		if (AkcjeUzytkownika.instance && AkcjeUzytkownika.instance.NowyPrzemiotTimer > 0.0f)
		{
			// Every fish instance subtracts its own frame time from the same shared timer, and
			// nowy_przedmiot is sent each frame while the timer stays positive, whatever the
			// current state.
			AkcjeUzytkownika.instance.NowyPrzemiotTimer -= Time.deltaTime;
			SM.processEvent(transitionEvent.nowy_przedmiot);
		}

		if (SM.getCurrentState().state_id == aiStateID.ucieka)
		{
			PlynDoPrzodu();
			UpdateFish();

			Speeeed_target = 1.8f;
			Speeeed_Celowania_target = 3.0f;
			
			if (MiejsceDoUkrycia != null)
			{
				los_poz = MiejsceDoUkrycia.transform.position;
				
				// Near the hide place (under 10 units) and with z beyond it, the fish drops to a
				// crawl with no impulse; otherwise it gets an impulse of 2. Within 3 units all
				// speeds are zeroed before ukryla_sie is sent.
				if ( (m_COTransform.position.z > los_poz.z) && (Vector3.Distance(m_COTransform.position, los_poz) < 10.0f) ) 
				{
					speed_impulse.SetValue(0);
					Speeeed_target = 0.2f;
				}
				else
				{
					speed_impulse.SetValue(2);
				}
				
				if (Vector3.Distance(m_COTransform.position, los_poz) < 3.0f)
				{
					Speeeed = 0.0f;
					Speeeed_target = 0.0f;
					predkosc_ruchu = 0.0f;
					predkosc_ruchu_target = 0.0f;
					
					SM.processEvent(transitionEvent.ukryla_sie);
				}
			}

			// Returns so that UpdateFish, already called above for this state, does not run twice
			// this frame.
			return;
		}

		UpdateFish();
	}
	
	/// <summary>
	/// Turns the targets set in Update into motion. It eases speeds, applies yaw from the up-axis
	/// inertia and pitch from delta.y, moves and clamps the fish, registers it with the camera,
	/// blends animations and pushes it away from the nearest fish. It does nothing in the wpadanie
	/// state.
	/// </summary>
	void UpdateFish()
	{
		if (SM.getCurrentState().state_id == aiStateID.wpadanie)
			return;
		
		// The lerp factors are per frame: Speeeed closes 3.5% and Speeeed_Celowania 6% of the gap
		// on each call, both toward targets scaled by the saved mood modifier.
		Speeeed = Mathf.Lerp(Speeeed, Speeeed_target * SaveGame.instance.mood_speed_modifier, 0.035f);
		Speeeed_Celowania = Mathf.Lerp(Speeeed_Celowania, Speeeed_Celowania_target * SaveGame.instance.mood_speed_modifier, 0.06f);
		up_axis_rotation_inertia.Speed = Speeeed_Celowania + speed_impulse.GetValue();

		up_axis_rotation_inertia.Update();
		right_axis_rotation_inertia.Update();

		Debug.DrawRay(m_COTransform.position, m_COTransform.right * up_axis_rotation_inertia.GetValue(), Color.magenta);
		
		float delta_magnitude = Mathf.Clamp(delta.magnitude, 10, 1000);
		float impuls = speed_impulse.GetValue();
		
		// A mood modifier of 0.5 or less zeroes the impulse for turning and movement, though
		// up_axis_rotation_inertia.Speed above still includes it.
		if (SaveGame.instance.mood_speed_modifier <= 0.5f)
			impuls = 0;
		
		up_axis_rotation = up_axis_rotation_inertia.GetValue();
		// The pitch goal is delta.y divided by the clamped distance. delta.y 5 with |delta| 20
		// gives 0.25; the clamp keeps the divisor within 10–1000, so a target 2 units away still
		// divides by 10.
		right_axis_rotation = Mathf.Lerp(right_axis_rotation, delta.y * (1f/delta_magnitude), 0.1f * RandPoziomu.GetValue());

		// Yaw per frame is the inertia value times the aiming speed plus the impulse; rota is
		// applied to kierunek_patrzenia, so turns accumulate frame by frame.
		Quaternion rota = Quaternion.AngleAxis(up_axis_rotation * (Speeeed_Celowania + impuls), Vector3.up);
		
		up_axis_rotation = Mathf.Lerp(up_axis_rotation, 0, 0.015f);
		right_axis_rotation = Mathf.Lerp(right_axis_rotation, 0, 0.015f);
		predkosc_ruchu = Mathf.Lerp(predkosc_ruchu, predkosc_ruchu_target, 0.1f);
		
		kierunek_ruchu = Vector3.Lerp(kierunek_ruchu, Vector3.zero, 0.015f);
		
		
		kierunek_patrzenia = rota * kierunek_patrzenia;
		// The y component is replaced each frame rather than rotated, so pitch comes only from
		// right_axis_rotation.
		kierunek_patrzenia.y = right_axis_rotation * (Speeeed_Celowania + impuls * 0.15f);
		
		if (rotation_slerp < 1.0f)
		{
			rotation_slerp = rotation_slerp + 0.02f;
		}
		
		// With rotation_slerp at 1, this closes 45% of the rotation gap per frame.
		m_COTransform.rotation = Quaternion.Slerp(
			m_COTransform.rotation,
			Quaternion.LookRotation(kierunek_patrzenia),
			rotation_slerp * 0.45f);
		
		// Movement is travel direction × eased speed fraction × (speed + impulse) × frame time ×
		// 15; drift is then added without a frame-time factor.
		m_COTransform.position += kierunek_ruchu * predkosc_ruchu * (Speeeed + impuls) * Time.deltaTime * 15.0f;
		m_COTransform.position += kierunek_dryfu * sila_dryfu.GetValue();
		
		Vector3 clampedPosition = m_COTransform.position;
		// Box limits are x ±45, y 5–40 and z 10–60; TargetLosuj picks destinations inside this
		// box.
		clampedPosition.x = Mathf.Clamp(clampedPosition.x, -45, 45);
		clampedPosition.y = Mathf.Clamp(clampedPosition.y, 5, 40);
		clampedPosition.z = Mathf.Clamp(clampedPosition.z, 10, 60);
		m_COTransform.position = clampedPosition;
		
		
		CameraControl.instance.AddTarget(m_COTransform.position);
		
		// The additive turn clips are scrubbed rather than played: normalizedTime eases toward
		// up_axis_rotation/6 for the left clip and its negation for the right clip.
		animation["turnLeft20"].normalizedTime = Mathf.Lerp(animation["turnLeft20"].normalizedTime, up_axis_rotation/6, 0.08f);
		animation["turnRight20"].normalizedTime = Mathf.Lerp(animation["turnRight20"].normalizedTime, -(up_axis_rotation/6), 0.08f);

		// The clip follows target speed: under 0.2 plays idle_middle, between 0.2 and 0.4
		// idle_full, and above 0.4 swimming. A value of exactly 0.2 or 0.4 keeps whatever clip is
		// playing.
		if (predkosc_ruchu_target < 0.2f)
		{
			if (!animation.IsPlaying("idle_middle"))
			{
				animation.CrossFade("idle_middle");
			}
		}
		else if (predkosc_ruchu_target > 0.2f && predkosc_ruchu_target < 0.4f)
		{
			if (!animation.IsPlaying("idle_full"))
			{
				animation.CrossFade("idle_full");
			}
		}
		else if (predkosc_ruchu_target > 0.4f)
		{
			if (!animation.IsPlaying("swimming"))
			{
				animation.CrossFade("swimming");
			}
		}

		//odpychanie od innych ryb
		Vector3 other_fish_pos = iQuariumPopulation.singleton.GetNearestFishPosition(m_COTransform.position);
		float dist = Vector3.Distance(other_fish_pos, m_COTransform.position);

		// The push grows linearly with overlap. At dist 2 the factor is (1 − 0.5) × 0.3 = 0.15 of
		// the 2-unit gap, a 0.3-unit shift away; at 4 or more there is no push.
		if (dist < 4.0f)
		{
			Vector3 direction_out_of_fish = other_fish_pos - m_COTransform.position;
			Vector3 move = m_COTransform.position - direction_out_of_fish * ((1.0f - dist / 4.0f) * 0.3f);
			m_COTransform.position = move;
		}
	}

	/// <summary>
	/// Picks forward speed and steering from the whiskers in priority order. A clear path ahead
	/// steers toward delta. Otherwise the first clear ray among forward-left, forward-right, right
	/// and left sets a turn, and if all are blocked the fish backs away and sets blokada. Nothing
	/// is decided while blokada holds.
	/// </summary>
	void PlynDoPrzodu()
	{
		float random_speed = RandPredkosci.GetValue();
		
		// Chasing food forces a non-negative speed; the agitated, curious and fleeing states force
		// at least 0.2.
		if (SM.getCurrentState().state_id == aiStateID.plynie_do_jedzenia)
			random_speed = Mathf.Abs(random_speed);
		
		if ((SM.getCurrentState().state_id == aiStateID.zdenerwowana) || (SM.getCurrentState().state_id == aiStateID.plynie_do_ciekawego) || (SM.getCurrentState().state_id == aiStateID.ucieka))
			random_speed = 0.2f + Mathf.Abs(random_speed);
		
		if (!blokada)
		{
			// A hit within 0.5 also hits the 17-unit ray along the same direction and mask, so the
			// chain below still runs in this call and may overwrite the speed and turn set here.
			if (probe_forward_near)
			{
				predkosc_ruchu_target = random_speed * 0.01f;
				
				kierunek_ruchu = -kierunek_patrzenia * 0.2f;
				up_axis_rotation_inertia.SetValue(UnityEngine.Random.Range(-1.0f, 1.0f));
				blokada_time = UnityEngine.Random.Range(0.2f, 1.0f);
				blokada = true;
				probe_blocked_counter++;
			}
			
			if (!probe_forward) // gdy nie ma przeszkody na wprost, to:
			{
				predkosc_ruchu_target = random_speed;
				
				kierunek_ruchu = kierunek_patrzenia;
				right_axis_rotation_inertia.SetValue(delta.y * 1.5f);

				// The steering angle is clamped to 50° and acts only above 20°; 50° becomes 50/45
				// ≈ 1.11, so the turn is about 2.0 times the RandSkrecania sample.
				float angle = Mathf.Clamp(Vector3.Angle(kierunek_patrzenia, delta), 0f, 50f);
				
				if (angle > 20.0f)
				{
					angle = angle / 45.0f;
					
					// A negative cross-product y means the target lies to the left of the facing
					// in Unity's left-handed frame, which sets a negative turn value.
					if (Vector3.Cross(kierunek_patrzenia, delta).y < 0)
						up_axis_rotation_inertia.SetValue(-1.8f * angle * RandSkrecania.GetValue());
					else
						up_axis_rotation_inertia.SetValue(1.8f * angle * RandSkrecania.GetValue());
				}
			}
			else if (!probe_forward_left)
			{
				// Each fallback turn takes the sign of the clear side, matching the cross-product
				// convention: negative for left, positive for right.
				up_axis_rotation_inertia.SetValue(-3.0f * RandSkrecania.GetValue());
				predkosc_ruchu_target = 0.2f;
			}
			else if (!probe_forward_right)
			{
				up_axis_rotation_inertia.SetValue(3.0f * RandSkrecania.GetValue());
				predkosc_ruchu_target = 0.2f;
			}
			else if (!probe_right)
			{
				up_axis_rotation_inertia.SetValue(1 + 7.0f * RandSkrecania.GetValue());
				predkosc_ruchu_target = 0.5f;
			}
			else if (!probe_left)
			{
				up_axis_rotation_inertia.SetValue(-(1 + 7.0f * RandSkrecania.GetValue()));
				predkosc_ruchu_target = 0.5f;
			}
			else
			{
				predkosc_ruchu_target = random_speed * 0.1f;
				
				kierunek_ruchu = -kierunek_patrzenia;
				up_axis_rotation_inertia.SetValue(UnityEngine.Random.Range(-1.0f, 1.0f));
				blokada_time = UnityEngine.Random.Range(0.2f, 1.0f);
				blokada = true;
				probe_blocked_counter++;
			}
		}
	}
	
	/// <summary>
	/// Turns toward delta almost in place: it creeps at 30% of the random speed only when the
	/// forward ray is clear, skips the side fallbacks and blokada, and uses an unscaled delta.y for
	/// pitch.
	/// </summary>
	private void PatrzNaCel()
	{
		predkosc_ruchu_target = 0.0f;

		if (!probe_forward) // gdy nie ma przeszkody na wprost, to:
		{
			predkosc_ruchu_target = RandPredkosci.GetValue() * 0.3f;
			kierunek_ruchu = kierunek_patrzenia;
		}
		
		right_axis_rotation_inertia.SetValue(delta.y);
		
		float angle = Mathf.Clamp(Vector3.Angle(kierunek_patrzenia, delta), 0f, 50f);
		
		if (angle > 20.0f)
		{
			angle = angle / 45.0f;
			
			if (Vector3.Cross(kierunek_patrzenia, delta).y < 0)
				up_axis_rotation_inertia.SetValue(-1.8f * angle * RandSkrecania.GetValue());
			else
				up_axis_rotation_inertia.SetValue(1.8f * angle * RandSkrecania.GetValue());
		}

	}

	private void DryfujDoCelu()
	{
		// The vector is normalized before z is zeroed, so the drift has length at most 1 and stays
		// in the x–y plane.
		kierunek_dryfu = (los_poz - m_COTransform.position).normalized;
		kierunek_dryfu.z = 0.0f;

		sila_dryfu.SetValue(RandPredkosci.GetValue());
	}
	
	/// <summary>
	/// Casts whisker rays from the fish against layer mask 8192: forward at lengths 17 and 0.5,
	/// forward-left and forward-right at ±25° around the fish's up at 14, and left and right at 10.
	/// The null guard lets OnDrawGizmos call this in the editor before Awake has cached the
	/// transform.
	/// </summary>
	private void UpdateWasy()
	{
		if (m_COTransform == null)
			m_COTransform = transform;
		
		probe_ray_forward = m_COTransform.forward; 	
		
		Quaternion a;
		a = Quaternion.AngleAxis(-25, m_COTransform.up);
		probe_ray_forward_left = a * probe_ray_forward * 14;
		a = Quaternion.AngleAxis(25, m_COTransform.up);
		probe_ray_forward_right = a * probe_ray_forward * 14;
		
		probe_ray_right = m_COTransform.right * 10;
		probe_ray_left = -m_COTransform.right * 10;
		
		probe_forward = false;
		probe_ray_forward = m_COTransform.forward;
		
		if (Physics.Raycast(m_COTransform.position, probe_ray_forward, 17, 8192))
		{
			probe_forward = true;
		}
		
		probe_forward_near = false;
		
		if (Physics.Raycast(m_COTransform.position, probe_ray_forward, 0.5f, 8192))
		{
			probe_forward_near = true;
		}
		
		probe_forward_left = false;
		if (Physics.Raycast(m_COTransform.position, probe_ray_forward_left, 14, 8192))
		{
			probe_forward_left = true;
		}
		
		probe_forward_right = false;
		if (Physics.Raycast(m_COTransform.position, probe_ray_forward_right, 14, 8192))
		{
			probe_forward_right = true;
		}
		
		
		
		probe_right = false;
		if (Physics.Raycast(m_COTransform.position, probe_ray_right, 10, 8192))
		{
			probe_right = true;
		}
		
		probe_left = false;
		if (Physics.Raycast(m_COTransform.position, probe_ray_left, 10, 8192))
		{
			probe_left = true;
		}
	}

	private void UpdateTarget()
	{
		// The blend rate grows with aiming speed: Speeeed_Celowania 1.6 gives 0.02 + 0.02 = 0.04
		// per frame.
		TheTarget = Vector3.Lerp(TheTarget, los_poz, 0.02f + (Speeeed_Celowania/80.0f));

		if (SM.getCurrentState().state_id == aiStateID.plynie_do_jedzenia ||
				SM.getCurrentState().state_id == aiStateID.ucieka)
			return;
		
		// Coming within 4 units picks a new destination and snaps TheTarget onto it; this is
		// skipped while chasing food or fleeing, so those states keep their goal.
		if(Vector3.Distance(m_COTransform.position, TheTarget) < 4)
		{
			TargetLosuj();
			TheTarget = los_poz;
		}
	}

	private void TargetLosuj()
	{
		los_poz.x = UnityEngine.Random.Range(-40.0f, 40.0f);
		los_poz.y = UnityEngine.Random.Range(7.0f, 40.0f);
		los_poz.z = UnityEngine.Random.Range(10.0f, 60.0f);
		
		if (SaveGame.instance.mood_speed_modifier <= 0.5f)
		{
			//smutna ryba prawie nie wypływa na wierzch, zostaje blisko dna
			los_poz.y = UnityEngine.Random.Range(7.0f, 10.0f);
		}
	}

	private void ZjedzJedzenie(GameObject jedzenie)
	{
		// Eating during tutorial stage 11 advances the tutorial.
		if (SaveGame.CurrentStage == 11)
		{
			Tutorial.instance.NextStage();
		}

		// Hunger is reset and mood refreshed before the colour change and the catch event.
		SaveGame.HungerMinutes = 0;
		SaveGame.instance.getFishMood();

		Jedzenie food = jedzenie.GetComponent<Jedzenie>();

		FishTextureChanger ftc = gameObject.GetComponentInChildren<FishTextureChanger>();
		// Each food type sets the matching colour; aphrodisiac uses the parameterless change and
		// also raises the aphrodisiac notifications.
		switch (food._FoodType)
		{
			case Jedzenie.EFoodType.Orange:
				ftc.smoothTextureChange(eFishColour.Orange);
				break;
			case Jedzenie.EFoodType.Blue:
				ftc.smoothTextureChange(eFishColour.Blue);
				break;
			case Jedzenie.EFoodType.Citron:
				ftc.smoothTextureChange(eFishColour.Citron);
				break;
			case Jedzenie.EFoodType.Aphrodisiac:
				ftc.smoothTextureChange();
				EvAteAphrodisiac();
				break;
			default:
				Debug.LogError("TRZEBA UZUPELNIC SWITCH !!!!!!!!!!!!!");
				break;
		}

		if (EventFishCatchedFood != null)
			EventFishCatchedFood(jedzenie);

		// In this class, the eaten object leaves the list only through this 50% clear or a later
		// EvFoodLost; the clear also drops any other food the fish was tracking.
		if (UnityEngine.Random.value > 0.5f)
			_jedzenia_w_akwarium.Clear();
	}

	void EvAteAphrodisiac()
	{
		if (_GlitterControl)
			_GlitterControl.EvFishAteAphrodisiac();

		if (EventFishAteAphrodisiac != null)
			EventFishAteAphrodisiac(this);
	}
	
	/// <summary>
	/// Base clips loop on layer 1 and blend. The two turn clips sit on layer 10 as additive, held
	/// enabled at full weight with ClampForever so UpdateFish can set their normalizedTime
	/// directly. Start calls this before the first Update touches the animations.
	/// </summary>
	void InitAnimations()//animacja ryby na scenie
	{
		animation["idle"].layer = 1;
		animation["idle"].blendMode = AnimationBlendMode.Blend;
		animation["idle"].wrapMode = WrapMode.Loop;		
		
		animation["idle_middle"].layer = 1;
		animation["idle_middle"].blendMode = AnimationBlendMode.Blend;		
		animation["idle_middle"].wrapMode = WrapMode.Loop;		
		
		animation["idle_full"].layer = 1;
		animation["idle_full"].blendMode = AnimationBlendMode.Blend;		
		animation["idle_full"].wrapMode = WrapMode.Loop;		
		
		
		animation["swimming"].layer = 1;
		animation["swimming"].blendMode = AnimationBlendMode.Blend;		
		animation["swimming"].wrapMode = WrapMode.Loop;	
		
		

		animation["turnRight20"].layer = 10;
		animation["turnLeft20"].layer = 10;
		
		animation["turnRight20"].weight = 1.0f;
		animation["turnLeft20"].weight = 1.0f;
		
		animation["turnRight20"].blendMode = AnimationBlendMode.Additive;
		animation["turnLeft20"].blendMode = AnimationBlendMode.Additive;
		
		animation["turnRight20"].wrapMode = WrapMode.ClampForever;
		animation["turnLeft20"].wrapMode = WrapMode.ClampForever;
		

		animation["turnRight20"].enabled = true;
		animation["turnLeft20"].enabled = true;
	
		animation.Play("idle_middle");
		animation.CrossFade("swimming");
	}

	void OnDrawGizmos()
	{
		UpdateWasy();

		Gizmos.color = Color.white;

		Gizmos.DrawLine(transform.position, TheTarget);
		Gizmos.DrawSphere(TheTarget, 1.0f);
	}

	void EvOnApplicationResume(eFishMood fishMood)
	{

		// A hungry fish keeps its glitter; any other mood turns it off.
		if (fishMood == eFishMood.Hungry)
			return;

		if (_GlitterControl)
			_GlitterControl.Disable();
	}
	
	GameObject GetNearestJedzenie()
	{
		// index defaults to 0, so with food present the first entry is returned even if none is
		// closer than 100000; an empty list returns null.
		int index = 0;
		float min_dist = 100000.0f;

		if (_jedzenia_w_akwarium.Count > 0)
		{
			for (int i = 0; i != _jedzenia_w_akwarium.Count; ++i)
			{
				float dist = Vector3.Distance(_jedzenia_w_akwarium[i].transform.position, transform.position);
				if (dist < min_dist)
				{
					min_dist = dist;
					index = i;
				}
			}

			return _jedzenia_w_akwarium[index];
		}

		return null;
	}
	
	/// <summary>
	/// Sets up the exit from falling: it starts the slow rotation ramp, aims at one of two fixed
	/// points, gives a strong speed burst and zeroes both turn inertias before sending
	/// koniec_wpadania.
	/// </summary>
	public void ResetSlerp()
	{
		rotation_slerp = 0.05f;
		
		if (UnityEngine.Random.value > 0.5f)
			TheTarget = new Vector3(-20,25,30);
		else
			TheTarget = new Vector3(20,25,30);

		los_poz = TheTarget;
		next_losowanie_celu = 10.0f;

		speed_impulse.SetValue(10);
		Speeeed_target = 6;
		up_axis_rotation_inertia.Reset(0);
		right_axis_rotation_inertia.Reset(0);
		SM.processEvent(transitionEvent.koniec_wpadania);
	}

	public void Init(int nFishID)
	{
		_FishID = nFishID;
		// _FishID must be set first because LoadPos builds its PlayerPrefs keys from it.
		LoadPos();
		// The skin may have read its saved colour in its Start, before this id was set.
		BroadcastMessage("changeColor", SendMessageOptions.DontRequireReceiver);
	}

	void SavePos()
	{
		// Keys are the axis name plus the fish id, so fish 3 uses FishPosX3, FishPosY3 and
		// FishPosZ3; they are written when the application pauses.
		PlayerPrefs.SetFloat("FishPosX" + _FishID, m_COTransform.position.x);
		PlayerPrefs.SetFloat("FishPosY" + _FishID, m_COTransform.position.y);
		PlayerPrefs.SetFloat("FishPosZ" + _FishID, m_COTransform.position.z);
	}

	void LoadPos()
	{
		// The current position is the default for each axis, so a fish with no saved data stays
		// where it was placed.
		m_COTransform.position = new Vector3(
			PlayerPrefs.GetFloat("FishPosX" + _FishID, m_COTransform.position.x),
			PlayerPrefs.GetFloat("FishPosY" + _FishID, m_COTransform.position.y),
			PlayerPrefs.GetFloat("FishPosZ" + _FishID, m_COTransform.position.z)
		);
	}

	void StartWpadania()
	{
		SM.StartWpadaniaRyby();
	}
}
