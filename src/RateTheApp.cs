/*
 * On purchase, allows rating prompts in SaveGame and asks for a rating 10 seconds later.
 */
using UnityEngine;

public class RateTheApp : MonoBehaviour {
	
	void OnShopEventBuy () {
		SaveGame.RatingsAskingAllowed = 1;
		Invoke("AskForRating",10);
	}
		
	void AskForRating()
	{
		SaveGame.instance.AskForRating();
	} 
}
