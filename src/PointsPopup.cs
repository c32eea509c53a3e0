/*
 * Sets a "+N" points label, fires the emitter when one is set, and destroys its own object.
 */
using UnityEngine;

public class PointsPopup : MonoBehaviour {
	
	 
	

	public TextMesh Text;
	public ParticleEmitter Emiter;
	
	void RunPopup( int points ) 
	{
		Text.text = "+"+points+" "+TSingleton<LocalizationManager>.singleton.GetText( "IQ_043" );
	}
	
	void Emit()
	{
		if (Emiter!=null) Emiter.Emit();
	}
	
	void Kill() 
	{
		Destroy(gameObject);
	}
}
