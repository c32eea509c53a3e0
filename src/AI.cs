/*
 * Drives a fish's behaviour as a table-driven state machine. StateMachine builds thirteen aiState
 * objects, gives each a list of aiTransition entries keyed by transitionEvent, and moves
 * current_state when processEvent receives an event that the current state lists. update must be
 * called every frame: it advances the current state's timers and raises timer_w_stanie itself once
 * the randomized time for that state runs out. Randomizer, Inertia and Inertia2 are separate
 * per-frame helpers that produce a drifting or lagging float.
 */
using System;
using System.Collections;
using UnityEngine;

#region AI statemachine
public enum aiStateID
{
	plywa_normalnie,
	rozglada_sie,
	plynie_do_jedzenia,
	patrzy_na_jedzenie,
	zjada_pokarm,
	plynie_do_palca,
	plynie_do_ciekawego,
	patrzy_na_palec,
	zdenerwowana,
	bezpieczne_miejsce,
	ucieka,
	ukryta,
	wpadanie,
	/// <summary>
	/// Alias with the same value as plywa_normalnie, so both names compare equal.
	/// </summary>
	normalne_plywanie = plywa_normalnie
}

public enum transitionEvent
{
	/// <summary>
	/// StateMachine.update raises this itself once time in the current state passes the limit drawn
	/// on entry; callers pass the other events to processEvent.
	/// </summary>
	timer_w_stanie,
	koniec_wpadania,
	load_z_save,
	wpadlo_jedzenie,
	palec_dotyka,
	nowy_przedmiot,
	natarczywe_pukanie,
	pukanie_w_szybke,
	pukanie_w_szybke2x,
	nowy_cel,
	brak_jedzenia,
	jedzenie_w_zasiegu,
	zjada,
	rozmyslila_sie_od_jedzenia,
	zjedzony,
	palec_koniec,
	palec_blisko,
	palec_daleko,
	ukryla_sie
}

public class aiTransition
{
	public transitionEvent event_przejscia;
	public aiState state_docelowy;
	/// <summary>
	/// Upper bound for how long the target state lasts; processEvent draws the actual limit from
	/// half of this value up to it.
	/// </summary>
	public float timer_stanu;
	
	//blokada czasowa na ilośc wykonanych przejsc
	public float blokada_timer_min;
	public float blokada_timer_max;
}

public class aiState
{
	public string Nazwa;
	public aiStateID state_id;//identyfikator stanu
	/// <summary>
	/// Holds aiTransition objects; processEvent scans them in insertion order and takes the first
	/// whose event matches.
	/// </summary>
	public ArrayList transitions = new ArrayList();
	/// <summary>
	/// Counts down after entry; while it is above zero processEvent drops all events, so events
	/// arriving in quick succession cannot chain several transitions.
	/// </summary>
	public float blokada_timer;
	/// <summary>
	/// Seconds since the state was last entered through processEvent; compared with
	/// next_timer_w_tym_stanie in StateMachine.update.
	/// </summary>
	public float timer_w_tym_stanie;
	
	public aiState(string Nazwa, aiStateID ID)
	{
		this.Nazwa = Nazwa;
		state_id = ID;
	}
	public void addTransition(transitionEvent transition_event, aiState docelowy, float timer_stanu)
	{
		aiTransition T = new aiTransition();
		
		T.event_przejscia = transition_event;//eveny wejściowy
		T.state_docelowy = docelowy;
		// Drawn once here, so each transition keeps the same multiplier for the life of the
		// machine: a timer_stanu of 2 stores a value between 2 and 8.
		T.timer_stanu = UnityEngine.Random.Range(1.0f,4.0f) * timer_stanu;//wejscie do kolejnego stanu w max tyle czas ile parametr timer_stanu
		T.blokada_timer_min = 0.05f;
		T.blokada_timer_max = 0.1f;
		
		transitions.Add(T);
	}
	public void update()
	{
		// The decrement stops once the timer is at or below zero, so it can end slightly negative;
		// processEvent still treats that as unlocked.
		if (blokada_timer > 0)blokada_timer -= Time.deltaTime;
		timer_w_tym_stanie += Time.deltaTime;
	}
}

public class StateMachine
	{
	#region vars
		//lista stanów jakie będzie przechodzic ryba
		public aiState Plywanie;
		
		public aiState RozgladanieSie;
		
		public aiState PlywanieDoJedzenia;
		public aiState PatrzyNaJedznie;
		public aiState ZjadaPokarm;
		
		public aiState PlynieDoPalca;
		public aiState PlynieDoCiekawego;
		public aiState PatrzyNaPalec;
		
		public aiState Zdenerowana;
		
		public aiState BezpieczneMiejsce;
		
		public aiState Ucieka;
		public aiState Ukryta;
		
		public aiState Wpadanie;//ryba jest wpadana do akwarium!
		
		//informacje o aktualnym stanie
		public aiState current_state;
		/// <summary>
		/// Time limit for timer_w_tym_stanie in the current state; it comes from the transition
		/// taken, and is 20 seconds for the initial state.
		/// </summary>
		float next_timer_w_tym_stanie;//timer wylicanay na podstawie entery stani.
		#endregion
		//////////////////////////////////////////////////////////
		
		public StateMachine()
		{
			Plywanie	= new aiState("Plywanie", aiStateID.plywa_normalnie);
			RozgladanieSie=new aiState("Rozgladanie", aiStateID.rozglada_sie);
			PlywanieDoJedzenia= new aiState("Plywanie do Jedzenia", aiStateID.plynie_do_jedzenia);
			PatrzyNaJedznie			= new aiState("Patrzy na Jedzenie", aiStateID.patrzy_na_jedzenie);
			ZjadaPokarm = new aiState("Zjada Jedzenie", aiStateID.zjada_pokarm);
			PlynieDoPalca = new aiState("Plynie do palca", aiStateID.plynie_do_palca);
			PlynieDoCiekawego = new aiState("Plynie do Ciekawego", aiStateID.plynie_do_ciekawego);
			PatrzyNaPalec = new aiState("Patrzy na palec", aiStateID.patrzy_na_palec);
			Zdenerowana = new aiState("Zdenerwowana", aiStateID.zdenerwowana);
			BezpieczneMiejsce = new aiState("Bezpieczne miejsce", aiStateID.bezpieczne_miejsce);
			Ucieka = new aiState("Ucieka", aiStateID.ucieka);
			Ukryta = new aiState("Ukryta", aiStateID.ukryta);
			Wpadanie = new aiState("Wpadanie", aiStateID.wpadanie);
			/////////////////////////////////////////////////////////////////
			//przejscia
			Wpadanie .addTransition(transitionEvent.koniec_wpadania, Zdenerowana, 3);
			Wpadanie .addTransition(transitionEvent.load_z_save, Plywanie, 3);
			
			Plywanie .addTransition(transitionEvent.wpadlo_jedzenie, PlywanieDoJedzenia, 1);
			Plywanie .addTransition(transitionEvent.timer_w_stanie, RozgladanieSie, 2);
			Plywanie .addTransition(transitionEvent.palec_dotyka, PlynieDoPalca, 1);
			
			Plywanie .addTransition(transitionEvent.nowy_przedmiot, BezpieczneMiejsce, 1);
			Plywanie .addTransition(transitionEvent.natarczywe_pukanie, Ucieka, 2);
			
			// The factor sets how long the target state lasts, not this state: 0.3 stores 0.3 to
			// 1.2, so Zdenerowana lasts between 0.15 and 1.2 seconds.
			Plywanie .addTransition(transitionEvent.pukanie_w_szybke, Zdenerowana, 0.3f);
			Plywanie .addTransition(transitionEvent.pukanie_w_szybke2x, PlynieDoCiekawego, 1);
			/////////////////////////////////////////////
			RozgladanieSie.addTransition(transitionEvent.timer_w_stanie, Plywanie, 2);
			RozgladanieSie.addTransition(transitionEvent.nowy_cel, Plywanie, 1);
			
			RozgladanieSie.addTransition(transitionEvent.wpadlo_jedzenie, PlywanieDoJedzenia, 1);
			RozgladanieSie.addTransition(transitionEvent.palec_dotyka, PlynieDoPalca, 1);
			RozgladanieSie.addTransition(transitionEvent.nowy_przedmiot, BezpieczneMiejsce, 1);
			RozgladanieSie.addTransition(transitionEvent.natarczywe_pukanie, Ucieka , 2);
			
			RozgladanieSie.addTransition(transitionEvent.pukanie_w_szybke, Zdenerowana, 0.2f);
			RozgladanieSie.addTransition(transitionEvent.pukanie_w_szybke2x, PlynieDoCiekawego, 1);
			
			///////////////////////////////////
			//cykl ryby podazajacej za jedzeniem
			PlywanieDoJedzenia.addTransition(transitionEvent.brak_jedzenia, RozgladanieSie, 1);
			PlywanieDoJedzenia.addTransition(transitionEvent.jedzenie_w_zasiegu, PatrzyNaJedznie, 1);
			PlywanieDoJedzenia.addTransition(transitionEvent.nowy_przedmiot, BezpieczneMiejsce, 1);
			PlywanieDoJedzenia.addTransition(transitionEvent.zjada, ZjadaPokarm, 1);
			
			PatrzyNaJedznie.addTransition(transitionEvent.rozmyslila_sie_od_jedzenia, PlywanieDoJedzenia, 1);
			PatrzyNaJedznie.addTransition(transitionEvent.brak_jedzenia, Plywanie, 1);
			PatrzyNaJedznie.addTransition(transitionEvent.zjada, ZjadaPokarm, 1);
			PatrzyNaJedznie.addTransition(transitionEvent.nowy_przedmiot, BezpieczneMiejsce, 1);
			
			ZjadaPokarm.addTransition(transitionEvent.zjedzony, Plywanie, 1);
			ZjadaPokarm.addTransition(transitionEvent.brak_jedzenia, Plywanie, 1);
			ZjadaPokarm.addTransition(transitionEvent.nowy_przedmiot, BezpieczneMiejsce, 1);
			ZjadaPokarm.addTransition(transitionEvent.timer_w_stanie, Plywanie, 1.5f);
			
			/////////////////////////////////
			//cykl ryby podazajacej za Palcem
			PlynieDoPalca .addTransition(transitionEvent.wpadlo_jedzenie, PlywanieDoJedzenia, 1);
			PlynieDoPalca .addTransition(transitionEvent.palec_koniec, RozgladanieSie, 1);
			PlynieDoPalca .addTransition(transitionEvent.palec_blisko, PatrzyNaPalec, 1);
			PlynieDoPalca .addTransition(transitionEvent.nowy_przedmiot, BezpieczneMiejsce, 1);
			PlynieDoPalca .addTransition(transitionEvent.timer_w_stanie, RozgladanieSie, 2);
			
			PlynieDoCiekawego.addTransition(transitionEvent.wpadlo_jedzenie, PlywanieDoJedzenia, 1);
			PlynieDoCiekawego.addTransition(transitionEvent.nowy_przedmiot, BezpieczneMiejsce, 1);
			PlynieDoCiekawego.addTransition(transitionEvent.palec_koniec, RozgladanieSie, 1);
			PlynieDoCiekawego.addTransition(transitionEvent.timer_w_stanie, RozgladanieSie, 2);
			
			PatrzyNaPalec .addTransition(transitionEvent.wpadlo_jedzenie, PlywanieDoJedzenia, 1);
			PatrzyNaPalec .addTransition(transitionEvent.palec_koniec, RozgladanieSie, 1);
			PatrzyNaPalec .addTransition(transitionEvent.palec_daleko, PlynieDoPalca, 1);
			PatrzyNaPalec .addTransition(transitionEvent.nowy_przedmiot, BezpieczneMiejsce, 1);
			PatrzyNaPalec	.addTransition(transitionEvent.timer_w_stanie, RozgladanieSie, 2);
			
			// BezpieczneMiejsce reacts only to its timer, so food, finger and knocking events are
			// ignored until it returns to Plywanie.
			BezpieczneMiejsce .addTransition(transitionEvent.timer_w_stanie, Plywanie, 2);
			
			Ucieka .addTransition(transitionEvent.ukryla_sie, Ukryta, 2);
			Ucieka .addTransition(transitionEvent.timer_w_stanie, Plywanie, 3);
			
			Ukryta .addTransition(transitionEvent.timer_w_stanie, Plywanie, 2);
			
			Zdenerowana .addTransition(transitionEvent.timer_w_stanie, Plywanie, 1.3f);
			Zdenerowana .addTransition(transitionEvent.natarczywe_pukanie, Ucieka, 2);
			
			// Starts in Plywanie with a fixed 20-second limit, because no transition has supplied
			// a limit yet.
			current_state = Plywanie;
			next_timer_w_tym_stanie = 20;
		}
		/// <summary>
		/// Sets Wpadanie directly without going through processEvent, so no lockout is set and
		/// timer_w_tym_stanie and the time limit keep their current values.
		/// </summary>
		public void StartWpadaniaRyby()
		{
			current_state = Wpadanie;
		}
		/// <summary>
		/// Example: in Plywanie with pukanie_w_szybke raised and a stored timer_stanu of 0.9, the
		/// new limit is drawn from 0.45 to 0.9 seconds, and Zdenerowana becomes current with its
		/// clock at zero and a fresh lockout. An unmatched event, or one arriving during the
		/// lockout, changes nothing.
		/// </summary>
		public void processEvent(transitionEvent new_event)
		{
			for (int i = 0; i != current_state.transitions.Count; i++)
			{
				aiTransition T = (aiTransition)current_state.transitions[i];
				
				if (T.event_przejscia == new_event && (current_state.blokada_timer <= 0))
				{
					// The limit comes from the transition taken, so the same target state can last
					// a different time depending on how it was reached.
					next_timer_w_tym_stanie  =UnityEngine.Random.Range(T.timer_stanu*0.5f, T.timer_stanu);
					
					current_state = T.state_docelowy;
					current_state.timer_w_tym_stanie = 0;
					current_state.blokada_timer = UnityEngine.Random.Range(T.blokada_timer_min, T.blokada_timer_max);
					// Stops at the first match; a later entry with the same event is never
					// reached.
					break;
				}
			}
		}
		/// <summary>
		/// Logs an error when no state is set, but still returns null.
		/// </summary>
		public aiState getCurrentState()
		{
			if (current_state == null)
			{
				Debug.LogError("current state nie istnije");
			}
			return current_state;
		}

	/// <summary>
	/// Call once per frame. After the limit passes, timer_w_stanie is raised every frame until a
	/// transition fires; a state without such a transition stays where it is.
	/// </summary>
	public void update()
	{
		//update timerów
		current_state.update();
		
		if (getCurrentState().timer_w_tym_stanie > next_timer_w_tym_stanie)
			processEvent(transitionEvent.timer_w_stanie);
	}

}
#endregion

#region Utility

/// <summary>
/// Produces a wandering float. After each random interval it picks a new random target and approach
/// speed, and the value eases toward that target on each Update.
/// </summary>
[System.Serializable]
public class Randomizer
{
	//zakres zmiany dla czasu
	public float ChangeTimeMin;
	public float ChangeTimeMax;
	//zakres zmiany dla wartości
	public float ChangeValueMin;
	public float ChangeValueMax;
	//zakres szybkości zmiany wartości
	public float ChangeSpeedMin;
	public float ChangeSpeedMax;
	
	float timer;
	float change_speed;
	float value;
	float value_target;
	float timer_rozgladania;
	
	Randomizer()
	{
		value = ChangeValueMin;
		timer = ChangeTimeMax;
	}
	
	public void Update()
	{
		// Moves the fixed fraction change_speed of the remaining distance per call, so easing
		// depends on frame rate; change_speed is zero until the first timer expiry, so value does
		// not move before then.
		value = Mathf.Lerp(value, value_target, change_speed);
		timer -= Time.deltaTime;
		if (timer < 0)
		{
			value_target = UnityEngine.Random.Range(ChangeValueMin, ChangeValueMax);
			change_speed = UnityEngine.Random.Range(ChangeSpeedMin, ChangeSpeedMax);
			timer = UnityEngine.Random.Range(ChangeTimeMin, ChangeTimeMax);
			// A negative target halves the interval, so a drawn 3 seconds becomes 1.5.
			if (value_target < 0) timer = timer / 2;//im mniejsza wartość tym czas krótszy
		}
	}
	public float GetValue()
	{
		return value;
	}
}

//klasa, która udaje zachowanie szybkie - > spowolnione
public class Inertia
{
	/// <summary>
	/// wartość prawdziwa na którą ma dążyć
	/// </summary>
	public float val1;
	
	/// <summary>
	/// Smoothed output that trails val1; this is what GetValue returns.
	/// </summary>
	float val2;
	
	public float Speed;
	
	public Inertia()
	{
		Speed = 1;
	}
	
	public void Update()
	{
		// Both steps are scaled by d, which is 1 at 30 fps and 2 at 15 fps, so slower frame rates
		// take proportionally larger steps.
		float max_fps = 30;//dla malej wartości FPS algorytm przyspiesza proporcjonalnie
		float d = Time.deltaTime* max_fps;
		
		// At Speed 1 and 30 fps, val2 closes 3 percent of the gap per frame while val1 itself
		// decays toward zero by 15 percent. After SetValue(1) from rest, one frame gives val2 0.03
		// and val1 0.85, so a set value acts as a pulse that rises and fades.
		val2 = Mathf.Lerp(val2, val1, 0.9f / max_fps * Speed * d);
		val1 = Mathf.Lerp(val1, 0, 0.15f * Speed*d);
	}
	
	/// <summary>
	/// Sprawdza inercję
	/// </summary>
	public float GetValue()
	{
		return val2;
	}
	
	/// <summary>
	/// Ustawia docelową wartość do jakiej maja dążyć wartośći
	/// </summary>
	public  void SetValue(float val)
	{
		 val1= val;
	}
	/// <summary>
	/// Sets both target and output, so the next GetValue returns val at once with no easing.
	/// </summary>
	public  void Reset(float val)
	{
		 val1 = val;
		 val2 = val;//reset bezwładności
	}
}
/// <summary>
/// bezładność, która używa przyspieszenia i prędkości
/// jeszcze nie opanowana
/// </summary>
public class Inertia2
{
	float val1;//wartośc docelowa
	float val2;//wartość odczytana
	
	public float Velocity;
	public float MaxVelocity;
	
	public float Acceleration;
	public float MaxAcceleration;
	
	public Inertia2()
	{
		MaxVelocity = 0.02f;
		MaxAcceleration = 0.01f;
	}
	
	public void Update()
	{
		// Within 0.01 of the target it stops updating, but Velocity and Acceleration keep their
		// last values until the target moves away again.
		if (Mathf.Abs(val1 - val2) > 0.01f)
		{
			// Acceleration steps 0.001 per call toward the target's side and is capped at
			// MaxAcceleration; velocity is capped at MaxVelocity, so with the defaults val2 moves
			// at most 0.02 per call regardless of frame time.
			if (val1 > val2) Acceleration += 0.001f;
			else Acceleration -= 0.001f;
			Acceleration = Mathf.Clamp (Acceleration, - MaxAcceleration, MaxAcceleration);
			
			Velocity += Acceleration;
			Velocity = Mathf.Clamp (Velocity, - MaxVelocity, MaxVelocity);
			val2 += Velocity;
		}
	}
	
	/// <summary>
	/// Sprawdza inercję
	/// </summary>
	public float GetValue()
	{
		return val2;
	}
	
	/// <summary>
	/// Ustawia docelową wartość do jakiej maja dążyć wartośći
	/// </summary>
	public  void SetValue(float val)
	{
		 val1= val;
	}
}
#endregion
