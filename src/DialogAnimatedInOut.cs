/*
 * Shows and hides a dialog by playing animation clips through a four-state cycle: HIDE, MOVE_IN,
 * ACTIVE, MOVE_OUT, then back to HIDE. Setting Visible starts the show or hide clip.
 * AnimEndShowing and AnimEndHiding complete each transition, fire the matching base class callback
 * and, after hiding, deactivate the object. SetVisible instead jumps straight to a final state.
 */
using UnityEngine;

public class DialogAnimatedInOut : DialogInOut
{
    protected enum EState
    {
        HIDE,
        MOVE_IN,
        ACTIVE,
        MOVE_OUT
    }


    public Animation _Animation;
    public AnimationClip _ClipShow;
    public AnimationClip _ClipHide;
    public bool _HideOnAwake = true;

    protected EState m_eState;
    protected Transform m_COTransform;

    public override bool Visible
    {
        set
        {
            // Requests made while any clip plays are dropped, not queued; showing starts only from
            // HIDE and hiding only from ACTIVE.
            if (_Animation.isPlaying == false)
            {
                if (value == true)
                {
                    gameObject.SetActive(true);
                    if (m_eState == EState.HIDE)
                    {
                        m_eState = EState.MOVE_IN;
                        _Animation.Rewind(_ClipShow.name);
                        _Animation.Play(_ClipShow.name);
                    }
                }
                else
                {
                    if (m_eState == EState.ACTIVE)
                    {
                        m_eState = EState.MOVE_OUT;
                        _Animation.Rewind(_ClipHide.name);
                        _Animation.Play(_ClipHide.name);
                    }
                }

            }
        }
        get
        {
            return m_eState != EState.HIDE;
        }
    }



    public override bool IsActive
    {
        get
        {
            return m_eState == EState.ACTIVE;
        }
    }

    void Awake()
    {
        m_COTransform = transform;
        // Applies the starting state at once, so a dialog with _HideOnAwake set begins inactive.
        SetVisible(!_HideOnAwake);
    }

    
	// Use this for initialization
	void Start ()
    {
	}


    public void SetVisible(bool bVisible)
    {
        if (bVisible == true)
        {
            m_eState = EState.ACTIVE;
            gameObject.SetActive(true);
            // Starting the show clip at 99% of its length snaps the dialog to its shown pose
            // almost at once.
            _Animation[_ClipShow.name].normalizedTime = 0.99f;
            _Animation.Play(_ClipShow.name);
        }
        else
        {
           
            m_eState = EState.HIDE;
            gameObject.SetActive(false);
        }
    }

    public override void Reset()
    {
        SetVisible(false);
    }


    public void AnimEndShowing()
    {
        _Animation.Stop(_ClipShow.name);
        m_eState = EState.ACTIVE;
        if (_EvShowingEnd != null)
            _EvShowingEnd();
    }

    public void AnimEndHiding()
    {
        _Animation.Stop(_ClipHide.name);
        m_eState = EState.HIDE;
        if (_EvHidingEnd != null)
            _EvHidingEnd();

        // Deactivation comes last, so the hiding callback runs while the object is still active.
        gameObject.SetActive(false);
    }
}
