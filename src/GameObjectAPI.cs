/*
 * Fades the _Color alpha of this object's material, or of every renderer beneath it, through a
 * state machine that Update runs each frame. startFadeIn and startFadeOut, which can be delayed
 * with Invoke, set the state; Update then eases alpha toward the target and setAlpha writes it.
 */
using UnityEngine;

public enum GOAstate
{
    idle,
    fadingIn,
    fadingOut
}

/// <summary>
/// API do obiektów GameObjectAPI
/// </summary>
public class GameObjectAPI : MonoBehaviour
{
    public float alpha;
    public GOAstate state;
    public bool fade;
	public bool _AffectChildren;

	void Awake()
	{
		state = GOAstate.idle;
	}

    void Update()
    {
        //tmp testy
        if( fade )
        {
            // Test pulse: while fade is set, alpha follows |sin(2t)|, which repeats every pi/2
            // seconds, and the state machine is skipped.
            this.setAlpha( Mathf.Abs( Mathf.Sin( Time.time * 2.0f ) ) );
            return;
        }
        
        switch( state )
        {
			case GOAstate.fadingIn:
				// Closes 10% of the remaining gap per frame, so the speed depends on frame rate:
				// starting from 0, alpha passes 0.9 after 22 frames and then snaps to 1.
				alpha = Mathf.Lerp( alpha, 1.0f, 0.1f );
				
				if( alpha > 0.9f )
				{
					alpha = 1.0f;
					this.state = GOAstate.idle;
				}
				this.setAlpha( alpha );
				break;
				
			case GOAstate.fadingOut:
				alpha = Mathf.Lerp( alpha, 0.0f, 0.1f );
				
				if( alpha < 0.1f )
				{
					alpha = 0.0f;
					this.state = GOAstate.idle;
				}
				this.setAlpha( alpha );
				break;
        }      
    }
    
    public void setAlpha( float aAlpha )
    {
        if( _AffectChildren )
        {
            // The search includes this object's own renderer; reading .material gives each
            // renderer its own material instance.
            Renderer[] renderList = this.GetComponentsInChildren<Renderer>();
            foreach( Renderer rend in renderList )
            {
                Color c = rend.material.GetColor( "_Color" );		            
			    c.a = aAlpha;
                alpha = aAlpha;
			    rend.material.SetColor( "_Color", c );
            }
        }
        else
        {
            Color c = this.renderer.material.GetColor( "_Color" );		            
            c.a = aAlpha;
            alpha = aAlpha;
            this.renderer.material.SetColor( "_Color", c );
        }
    }

    public void hide()
    {
		state = GOAstate.idle;
        this.setAlpha( 0.0f );
    }
	
	public void startFadeIn()
	{
		state = GOAstate.fadingIn;		
	}
	
	public void startFadeOut()
	{		
		state = GOAstate.fadingOut;
	}
	
	public void startFadeInAfter( float aTime )
	{
		// Invoke finds the method by its name, so renaming startFadeIn breaks this delay.
		this.Invoke( "startFadeIn", aTime );
	}
	
	public void startFadeOutAfter( float aTime )
	{
		this.Invoke( "startFadeOut", aTime );
	}
}
