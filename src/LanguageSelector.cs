/*
 * Horizontal carousel for choosing the game language. Icons sit at a fixed spacing from the first
 * icon's start position, which is where the selected language rests. A signed offset in
 * [-m_fMaxDistance, 0] shifts them all, and each icon shrinks as it moves away from its parent's
 * local origin. A state machine waits for a press on the dialog collider and drags with the
 * pointer. On release it animates to the nearest icon and loads that language if it changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageSelector : MonoBehaviour
{
    /// <summary>
    /// Pairs an icon transform with the language it selects, edited in the inspector.
    /// </summary>
    [System.Serializable]
    public class LanguageIcon
    {
        public Transform _Icon = null;
        public LocalizationManager.ELanguageID _LanguageID;
    }

    private enum EState
    {
        WAITING,
        AUTO_MOVE,
        DRAGING
    }

    #region VARIABLES_INSPECTOR
    public float _ItemDistance = 1.0f;
    public float _TimeAutoMove = 0.5f;

    public Camera _GUICamera = null;
    public Collider _DialogCollider = null;

    public AnimationCurve _AnimAutoMove = null;

    public LanguageIcon[] _LanguageIcons = null;
    #endregion VARIABLES_INSPECTOR

    #region VARIABLES
    private int m_nSelectedLanguage = 0;
    private int m_nAutoMoveIndex = 0;

    private float m_fCurrDistance = 0.0f;
    private float m_fAutoMoveDistance = 0.0f;
    private float m_fMaxDistance = 0.0f;
    private float m_fBtnUpDistance = 0.0f;
    private float m_fAutoMoveTimer = 0.0f;

    private EState m_eState = EState.WAITING;

    private Vector3 m_vFirstItemPos = Vector3.zero;
    private Vector3 m_vItemDistance = Vector3.zero;
    private Vector3 m_vLastTouchPos = Vector3.zero;
    #endregion VARIABLES

    #region BASED_UNITY_METHODS
    private void Awake()
    {
        List<LanguageIcon> listIcons = new List<LanguageIcon>(_LanguageIcons);
        // Drops the second-to-last configured icon before any positions or limits are computed, so
        // it takes no part in the carousel.
        listIcons.RemoveAt(_LanguageIcons.Length - 2);
        _LanguageIcons = listIcons.ToArray();

        m_vFirstItemPos = _LanguageIcons[0]._Icon.position;
        // With 5 icons and spacing 1, the offset ranges from -4 to 0.
        m_fMaxDistance = (_LanguageIcons.Length - 1) * _ItemDistance;
        m_vItemDistance = _LanguageIcons[0]._Icon.right * _ItemDistance;

        // These are static events, so OnDestroy removes the handlers to stop them reaching a
        // destroyed instance.
        GameMenu.EventBtnOptionsPressed += EvBtnOptionsPressed;
        GameMenu.EventBtnExitOptionsPressed += EvBtnExitOptionsPressed;
    }

    private void OnDestroy()
    {
        GameMenu.EventBtnOptionsPressed -= EvBtnOptionsPressed;
        GameMenu.EventBtnExitOptionsPressed -= EvBtnExitOptionsPressed;
    }

    private void Start()
    {
        for (int i = 0; i < _LanguageIcons.Length; i++)
        {
            // Falls back to index 0 when no icon matches the current language.
            if (_LanguageIcons[i]._LanguageID == TSingleton<LocalizationManager>.singleton.SelectedLanguage)
            {
                m_nSelectedLanguage = i;
                break;
            }
        }

        SetIconSelected(m_nSelectedLanguage);
    }

    private void Update()
    {
        switch (m_eState)
        {
            case EState.WAITING:
                UpdateWaiting();
                break;
            case EState.AUTO_MOVE:
                UpdateAutoMove();
                break;
            case EState.DRAGING:
                UpdateDraging();
                break;
        }
    }
    #endregion BASED_UNITY_METHODS

    #region UPDATE_STATES
    private void UpdateWaiting()
    {
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && _DialogCollider.Raycast(_GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 10000.0f))
        {
            m_vLastTouchPos = Input.mousePosition;
            m_eState = EState.DRAGING;
        }
    }

    private void UpdateAutoMove()
    {
        // A new press interrupts the animation and resumes dragging from the current offset.
        if (Input.GetMouseButtonDown(0))
        {
            m_vLastTouchPos = Input.mousePosition;
            m_eState = EState.DRAGING;
        }
        else
        {
            m_fAutoMoveTimer += Time.deltaTime;
            if (m_fAutoMoveTimer >= _TimeAutoMove)
            {
                // Clamping the timer before the lerp below lets the last frame evaluate the curve
                // at its end, landing on the target.
                m_fAutoMoveTimer = _TimeAutoMove;
                m_eState = EState.WAITING;

                m_nSelectedLanguage = m_nAutoMoveIndex;
                if (_LanguageIcons[m_nSelectedLanguage]._LanguageID != TSingleton<LocalizationManager>.singleton.SelectedLanguage)
                {
                    TSingleton<LocalizationManager>.singleton.LoadLanguage(_LanguageIcons[m_nSelectedLanguage]._LanguageID);
                }
            }

            float fCurrDistance = Mathf.Lerp(m_fBtnUpDistance, m_fAutoMoveDistance, _AnimAutoMove.Evaluate(m_fAutoMoveTimer / _TimeAutoMove));
            MoveIcons(fCurrDistance - m_fCurrDistance);
        }
    }

    private void UpdateDraging()
    {
        if (Input.GetMouseButton(0))
        {
            // Only the world-space x change since the previous frame is used.
            Vector3 vMoveDistance = _GUICamera.ScreenToWorldPoint(Input.mousePosition) - _GUICamera.ScreenToWorldPoint(m_vLastTouchPos);
            MoveIcons(vMoveDistance.x);
            m_vLastTouchPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            m_fBtnUpDistance = m_fCurrDistance;
            m_fAutoMoveTimer = 0.0f;
            // Rounds to the nearest icon: spacing 1 and offset -2.4 give index 2 and a target
            // offset of -2.
            m_nAutoMoveIndex = Mathf.Abs(Mathf.RoundToInt(m_fCurrDistance / _ItemDistance));
            m_fAutoMoveDistance = -m_nAutoMoveIndex * _ItemDistance;
            m_eState = EState.AUTO_MOVE;
        }
    }
    #endregion UPDATE_STATES

    #region OTHERS_METHODS
    private void SetIconSelected(int nIndex)
    {
        // Out-of-range indices leave the icons untouched.
        if (nIndex < _LanguageIcons.Length)
        {
            for (int i = 0; i < nIndex; i++)
            {
                _LanguageIcons[i]._Icon.position = m_vFirstItemPos - (nIndex - i) * m_vItemDistance;
                // Scale falls off with distance from the local origin: localPosition.x 3 gives
                // 0.7, and 5 or more gives the 0.5 floor.
                _LanguageIcons[i]._Icon.localScale = Vector3.one * Mathf.Clamp((1.0f - Mathf.Abs(_LanguageIcons[i]._Icon.localPosition.x / 10.0f)), 0.5f, 1.0f);                
            }

            _LanguageIcons[nIndex]._Icon.position = m_vFirstItemPos;
            for (int i = nIndex + 1; i < _LanguageIcons.Length; i++)
            {
                _LanguageIcons[i]._Icon.position = m_vFirstItemPos + (i - nIndex) * m_vItemDistance;
                _LanguageIcons[i]._Icon.localScale = Vector3.one * Mathf.Clamp((1.0f - Mathf.Abs(_LanguageIcons[i]._Icon.localPosition.x / 10.0f)), 0.5f, 1.0f);
            }

            m_fCurrDistance = -_ItemDistance * nIndex;
        }
    }

    private void MoveIcons(float fDeltaX)
    {
        m_fCurrDistance += fDeltaX;
        // The clamp keeps the row between icon 0 and the last icon resting on the start position.
        m_fCurrDistance = Mathf.Clamp(m_fCurrDistance, -m_fMaxDistance, 0);

        Vector3 vPos = m_vFirstItemPos + _LanguageIcons[0]._Icon.right * m_fCurrDistance;
        for (int i = 0; i < _LanguageIcons.Length; i++)
        {
            _LanguageIcons[i]._Icon.position = vPos + i * m_vItemDistance;
            _LanguageIcons[i]._Icon.localScale = Vector3.one * Mathf.Clamp((1.0f - Mathf.Abs(_LanguageIcons[i]._Icon.localPosition.x / 10.0f)), 0.5f, 1.0f);
        }
    }
    #endregion OTHERS_METHODS

    #region EVENT_HANDLERS
    private void EvBtnOptionsPressed()
    {
        SetIconSelected(m_nSelectedLanguage);
        m_eState = EState.WAITING;
        enabled = true;
    }

    private void EvBtnExitOptionsPressed()
    {
        // Disabling the component stops Update, so the carousel ignores input until the options
        // open again.
        enabled = false;
    }
    #endregion EVENT_HANDLERS
}
