/*
 * Shows a dialog about the next shop item. EvShowDialogNextItem sets the item's icon, the target
 * fill of a progress bar and the minutes left until the item appears. When showing ends, the
 * minutes, hours or days sub-dialog appears, and after _DelayProgressBar seconds Update is enabled
 * to ease the bar toward its target. Any GameInput button press while the dialog is active hides
 * it along with all sub-dialogs.
 */
using UnityEngine;
using System;
using System.Collections;

public class DialogNextItem : TDialog
{
    public DialogFadeInOut _Days;
    public DialogFadeInOut _Hours;
    public DialogFadeInOut _Minutes;

    public GUIIconSwitcher _NextItemIcon;

    public BorderedGUI _ProgressBar;

    public float _DelayProgressBar = 1.0f;


    private int m_nMinutesToNextItem;
    

    private float m_fCurrentProgress;
    private float m_fTargetProgress = 1.0f;

    public static event Action EventStartShowing;
    public static event Action EventStartHiding;

    public override bool Visible
    {
        set
        {
            base.Visible = value;
            if (value == true)
            {
                if (EventStartShowing != null)
                    EventStartShowing();
            }
            else
            {
                if (EventStartHiding != null)
                    EventStartHiding();
             }
        }
        get
        {
            return base.Visible;
        }
    }

    public override void Awake()
    {
        base.Awake();
        GameInput.EventBtnDown += EvBtnDown;
        // Update stays off until the delay coroutine turns it on, so the bar does not move while
        // the dialog appears.
        enabled = false;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        
        GameInput.EventBtnDown -= EvBtnDown;
    }

    void EvBtnDown(int nID)
    {
        if (IsActive == true)
        {
            // Stops a pending delay coroutine, so the bar animation cannot be switched on after
            // hiding.
            StopAllCoroutines();
            Visible = false;
            _Minutes.Visible = false;
            _Hours.Visible = false;
            _Days.Visible = false;
        }
    }

    void Update()
    {
        if (Mathf.Abs(m_fCurrentProgress - m_fTargetProgress) > 0.001f)
        {
            // Closes 10% of the remaining gap each frame until within 0.001; width is progress
            // times 3.43, clamped to 0.5–3.5, e.g. 0.5 gives 1.715.
            m_fCurrentProgress = Mathf.Lerp(m_fCurrentProgress, m_fTargetProgress, 0.1f);
            _ProgressBar.Wymiary.x = Mathf.Clamp(m_fCurrentProgress * 3.43f, 0.5f, 3.5f);
        }
    }

	public void EvShowDialogNextItem(Item_Shop item, Item_Shop prev_item)
	{
        enabled = false;
        _NextItemIcon.IconID = 0;
        _Days.SetVisible(false);
        _Hours.SetVisible(false);
        _Minutes.SetVisible(false);

        // Checks types 0 to 6; if several match, the highest wins, and no match leaves icon 0.
        for(int i=0; i!= 7; i++)
        {
            if(Shop.instance.isThisType(i, item))
            {
                _NextItemIcon.IconID = i;
            }
        }

        // Fraction of the way from the previous item's threshold to this one, clamped to 0–1; e.g.
        // thresholds 100 and 300 with 200 points give 0.5.
        m_fTargetProgress = Mathf.InverseLerp(prev_item.WarunekPojawienia, item.WarunekPojawienia, SaveGame.Points);

        m_fCurrentProgress = 0.0f;
        _ProgressBar.Wymiary.x = 0.5f;
        // SaveGame converts the points still needed into minutes.
        m_nMinutesToNextItem = SaveGame.CalcTimeHappyStateMinutes(item.WarunekPojawienia-SaveGame.Points);

	}

    public override void EvEndShowing()
    {
        base.EvEndShowing();

        // Under 60 minutes shows minutes, under 1440 shows hours, and otherwise days; e.g. 90
        // minutes shows hours.
        if (m_nMinutesToNextItem < 60)
            _Minutes.Visible = true;
        else if (m_nMinutesToNextItem < 24 * 60)
            _Hours.Visible = true;
        else
            _Days.Visible = true;

        StartCoroutine(DelayEnableAnimProgressBar());        
    }

    IEnumerator DelayEnableAnimProgressBar()
    {
        yield return new WaitForSeconds(_DelayProgressBar);
        enabled = true;
    }
}
