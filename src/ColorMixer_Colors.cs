/*
 * Blends between random colours from the ColorMixer palette and writes the result to
 * SaveGame.instance.Mixed_Color each frame.
 */
using UnityEngine;

public class ColorMixer_Colors : MonoBehaviour {
                
    public Color[] ColorMixer;
    private Color ColorMixer_Prev = new Color();
    private Color ColorMixer_Target = new Color();
    public Color ColorMixer_Mixed = new Color();
        
    public float ColorMixer_Timer = 0;
    public float ColorMixerSpeed = 0;
	// Use this for initialization
	void Start () {
        ColorMixer_Prev = ColorMixer[Random.Range(0,ColorMixer.Length)];
        ColorMixer_Target = ColorMixer[Random.Range(0, ColorMixer.Length)];
	}
	
	// Update is called once per frame
    void Update()
    {
       SaveGame.instance.Mixed_Color = Color.Lerp(ColorMixer_Prev,ColorMixer_Target,ColorMixer_Timer);
       
       // The timer grows by ColorMixerSpeed per second, so a speed of 0.5 takes two seconds per
       // blend. When it passes 1, the old target becomes the new start, so colours change without
       // jumps.
       ColorMixer_Timer += Time.smoothDeltaTime*ColorMixerSpeed;
       
       if (ColorMixer_Timer > 1)
       {
            ColorMixer_Timer = 0;
            ColorMixer_Prev = ColorMixer_Target;
            ColorMixer_Target = ColorMixer[Random.Range(0, ColorMixer.Length)];
       }
    }
}
