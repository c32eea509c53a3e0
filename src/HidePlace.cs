using UnityEngine;

public class HidePlace : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Only a hiding place started after the instance exists gets registered.
		if(AkcjeUzytkownika.instance != null)
		AkcjeUzytkownika.instance.AddKryjowke(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
