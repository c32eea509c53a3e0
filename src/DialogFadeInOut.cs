/*
 * Fades a dialog in and out by changing the alpha of _Color on each listed renderer's material,
 * shaped by an AnimationCurve. Setting Visible moves a four-state machine into fade-in or
 * fade-out. Update advances m_fTimer between 0 and _FadeInOutTime and fires the base class
 * callback when it reaches either end, deactivating the object after a fade-out. SetVisible jumps
 * straight to fully shown or hidden, and subclasses can add per-frame work in UpdateActive.
 */
using UnityEngine;

public class DialogFadeInOut : DialogInOut
{
    protected enum EState
    {
        HIDE_GLOW,
        FADE_IN_GLOW,
        ACTIVE_GLOW,
        FADE_OUT_GLOW
    }
    /// <summary>
    /// Maps fade progress from 0 to 1 onto an alpha value; both SetBlend and GetBlend evaluate it.
    /// </summary>
    public AnimationCurve _Animation;
    public MeshRenderer[] _Renderers;

    public float _FadeInOutTime = 0.5f;
    public bool _HideOnAwake = true;

    protected EState m_eState;
    private float m_fTimer;
    Material[] m_COMaterials;
    /// <summary>
    /// Base colours captured in Awake; only their alpha changes afterwards, so the authored RGB
    /// stays intact.
    /// </summary>
    Color[] m_vColor;
    protected float m_fActiveTimer;

    public override bool Visible
    {
        set
        {
            if (value == true)
            {
                gameObject.SetActive(true);
                // Reset on every show request and again when fade-in completes.
                m_fActiveTimer = 0;
                // A show during fade-out continues from the current timer value rather than
                // restarting, so the fade reverses smoothly; the same holds for hiding during
                // fade-in.
                if (m_eState == EState.HIDE_GLOW || m_eState == EState.FADE_OUT_GLOW)
                    m_eState = EState.FADE_IN_GLOW;
            }
            else
            {
                if (m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW)
                    m_eState = EState.FADE_OUT_GLOW;
            }
        }
        get
        {
            return m_eState != EState.HIDE_GLOW;
        }
    }

    public override bool IsActive
    {
        get
        {
            return m_eState == EState.ACTIVE_GLOW;
        }
    }

    void Awake()
    {
        m_COMaterials = new Material[_Renderers.Length];
        m_vColor = new Color[_Renderers.Length];
        for (int i = 0; i < m_COMaterials.Length; i++)
        {
            m_COMaterials[i] = _Renderers[i].material;
            // Reading material gives each renderer its own material instance, so alpha changes
            // leave shared materials untouched.
            m_vColor[i] = _Renderers[i].material.GetColor("_Color");
        }
        SetVisible(!_HideOnAwake);
    }


    // Use this for initialization
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {
        switch (m_eState)
        {
            case EState.HIDE_GLOW:
                break;

            case EState.FADE_IN_GLOW:
                UpdateFadeInGlow();
                break;

            case EState.ACTIVE_GLOW:
                UpdateActive();
                break;

            case EState.FADE_OUT_GLOW:
                UpdateFadeOutGlow();
                break;
        }
    }

    void UpdateFadeOutGlow()
    {
        // Counts down from wherever the timer stands, so an interrupted fade-in fades out from its
        // partial alpha.
        m_fTimer -= Time.deltaTime;
        if (m_fTimer > 0)
        {
            // Progress is timer over duration; e.g. 0.3 of 0.5 seconds feeds 0.6 into the curve.
            SetBlend(m_fTimer / _FadeInOutTime);
        }
        else
        {
            // The timer is clamped and the state set to HIDE before the callback runs; the object
            // is deactivated only after it.
            m_fTimer = 0;
            SetBlend(0);
            m_eState = EState.HIDE_GLOW;
            if (_EvHidingEnd != null)
                _EvHidingEnd();
            gameObject.SetActive(false);
        }
    }

    void UpdateFadeInGlow()
    {
        m_fTimer += Time.deltaTime;
        if (m_fTimer < _FadeInOutTime)
        {
            SetBlend(m_fTimer / _FadeInOutTime);
        }
        else
        {
            m_fTimer = _FadeInOutTime;
            SetBlend(1);
            m_eState = EState.ACTIVE_GLOW;
            m_fActiveTimer = 0;
            if (_EvShowingEnd != null)
                _EvShowingEnd();
        }
    }

    protected virtual void UpdateActive()
    {
    }

    void SetBlend(float fBlend)
    {
        for (int i = 0; i < m_COMaterials.Length; i++)
        {
            m_vColor[i].a = _Animation.Evaluate(fBlend);
            m_COMaterials[i].SetColor("_Color", m_vColor[i]);
        }
    }

    public float GetBlend()
    {
        // Returns the curve value at the current progress, which matches the alpha last applied,
        // including at the fully shown or hidden ends.
        return _Animation.Evaluate(m_fTimer / _FadeInOutTime);
    }

    public void SetVisible(bool bVisible)
    {
        if (bVisible == true)
        {
            SetBlend(1.0f);
            m_eState = EState.ACTIVE_GLOW;
            gameObject.SetActive(true);
            // The timer is set to the end matching the state, so a later fade starts from full or
            // empty.
            m_fTimer = _FadeInOutTime;
        }
        else
        {
            SetBlend(0.0f);
            m_eState = EState.HIDE_GLOW;
            gameObject.SetActive(false);
            m_fTimer = 0;
        }
    }

    public override void Reset()
    {
        SetVisible(false);
    }

    [ContextMenu("Find Renderers")]
    public void FindRenderers()
    {
        // Editor action that fills _Renderers with every active MeshRenderer on this object and
        // its children.
        _Renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
    }
}
