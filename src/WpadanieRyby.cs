/*
 * Plays the fish's animation with FishAI disabled; WpadanieKoniec re-enables FishAI and resets its
 * slerp.
 */
using UnityEngine;

public class WpadanieRyby : MonoBehaviour {
    public void OnShopEventBuy() {
        FishAI fish = gameObject.GetComponent<FishAI>();
        fish.enabled = false;
        
        animation.Play();
    }

    public void WpadanieKoniec() {
        FishAI fish = gameObject.GetComponent<FishAI>();
        fish.enabled = true;

        fish.ResetSlerp();
    }
}
