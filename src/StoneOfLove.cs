/*
 * Toggles a stone between two looks: Activate and Deactivate swap the renderer's main texture and
 * switch particle emission, and both can be run from the inspector's context menu.
 */
using UnityEngine;

public class StoneOfLove : MonoBehaviour {
    public GameObject Dziecko;
    public Texture2D TextureOn;
    public Texture2D TextureOff;
    public ParticleEmitter ParticlesOn;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    [ContextMenu("Aktywuj")]
    public void Activate()
    {
        renderer.material.SetTexture("_MainTex", TextureOn);
        ParticlesOn.emit = true;
    }

    [ContextMenu("Deaktywuj")]
    public void Deactivate()
    {
        renderer.material.SetTexture("_MainTex", TextureOff);
        ParticlesOn.emit = false;
    }
}
