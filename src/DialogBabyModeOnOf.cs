/*
 * Extends a slider on/off dialog with static events for visibility and unlocking, and keeps the
 * dialog pinned near the bottom edge of the screen. After the slider is unlocked, it drives the
 * game menu's fade from the fade dialog's blend. Awake routes the inner dialog's hiding-end
 * callback to EvEndHiding, so EventDialogVisible(false) fires once hiding finishes.
 */
using UnityEngine;

using System;

public class DialogBabyModeOnOf : DialogSliderOnOf
{	
    public GameMenu _GameMenu;
    public Camera _GUICamera;
    public float _OffsetY = 1.0f;

    DialogFadeInOut m_COFadeInOut;
    bool m_bUnlocked;
    ScreenOrientation m_eCurrentOrientation;

    public static event Action EventSliderUnlocked;
    public static event Action<bool> EventDialogVisible;

    public override void Awake()
    {
        base.Awake();
        _DialogInOut._EvHidingEnd = EvEndHiding;
        // Stays null unless _DialogInOut is a DialogFadeInOut.
        m_COFadeInOut = _DialogInOut as DialogFadeInOut;
    }

    public override bool Visible
    {
        set
        {
            base.Visible = value;
            if (value)
            {
                // Each show clears the unlocked flag, so the menu fade stops tracking until the
                // slider is unlocked again.
                m_bUnlocked = false;
                if (EventDialogVisible!=null)
                    EventDialogVisible(value);
            }
        }
        get
        {
            return base.Visible;
        }
    }

    protected override void Update()
    {
        base.Update();

        // Repositions only when the orientation changes: the bottom-centre screen point at the
        // near plane gives the y, raised by _OffsetY.
        if (m_eCurrentOrientation != Screen.orientation)
        {
            Vector3 p = _GUICamera.ScreenToWorldPoint(new Vector3(Screen.width/2.0f, 0, _GUICamera.nearClipPlane));
            Vector3 vPos = transform.position;
            vPos.y = p.y + _OffsetY;
            transform.position = vPos;

            m_eCurrentOrientation = Screen.orientation;
        }

        // After unlocking, the menu fade follows the dialog's current blend every frame.
        if (m_bUnlocked)
            _GameMenu.setFade(m_COFadeInOut.GetBlend());
    }

    protected override void EvUnlocked()
    {
        base.EvUnlocked();
        if (EventSliderUnlocked != null)
            EventSliderUnlocked();
        m_bUnlocked = true;
    }

    public override void EvEndHiding()
    {
        base.EvEndHiding();
        if (EventDialogVisible != null)
            EventDialogVisible(false);
    }

}
