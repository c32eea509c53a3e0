/*
 * Popup announcing up to two newly unlocked shop items, with a More marker when more are queued.
 * Show takes the items from NewItemQueue, empties it and starts a staggered fade-in. The popup
 * then stays for _ActiveTime seconds or until a click, fades out and deactivates itself, clearing
 * the queue's availability flag. Hide jumps straight to a fade-out from fully opaque.
 */
using UnityEngine;

public class NewItemsPopup : MonoBehaviour
{
    private enum EState
    {
        HIDE, 
        FADE_IN,
        ACTIVE, 
        FADE_OUT
    }

    public float _ActiveTime = 3.0f;
    public TextMesh item1;
    public TextMesh item2;

    public GUIIconSwitcher icon1;
    public GUIIconSwitcher icon2;
    public GameObject More;

    private FastGUITextureC i1;
    private FastGUITextureC i2;
    private FastGUITextureC i3;
    
    /// <summary>
    /// Per-element alpha; values below 0 act as a delay before the element starts to appear.
    /// </summary>
    private float blend1 = 1;
    private float blend2 = 1;
    private float blend3 = 1;

    private float m_fTimer;
    private EState m_eState = EState.HIDE;

    private void Awake()
    {
        i1 = icon1.gameObject.GetComponent<FastGUITextureC>();
        i2 = icon2.gameObject.GetComponent<FastGUITextureC>();
        // Stays disabled until Show or Hide enables it.
        enabled = false;
    }
    
    private void Update()
    {
        switch (m_eState)
        {
            case EState.HIDE:
                break;
            case EState.FADE_IN:
                UpdateFadeIn();
                break;
            case EState.ACTIVE:
                UpdateActive();
                break;
            case EState.FADE_OUT:
                UpdateFadeOut();
                break;
        }
    }

    private void UpdateActive()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_eState = EState.FADE_OUT;
        }

        m_fTimer += Time.deltaTime;
        if (m_fTimer >= _ActiveTime)
        {
            m_eState = EState.FADE_OUT;
            m_fTimer = 0.0f;
        }
    }

    private void UpdateFadeIn()
    {
        if (blend1 < 1)
        {
            // Advances per frame, not per second: from -0.5 it takes 100 frames to reach 1.
            blend1 += 0.015f;
            i1.UpdateColors(blend1);

            Color color = Color.white;
            color.a = blend1;
            item1.renderer.material.SetColor("_Color", color);
        }
        if (blend2 < 1)
        {
            blend2 += 0.015f;
            i2.UpdateColors(blend2);

            Color color = Color.white;
            color.a = blend2;
            item2.renderer.material.SetColor("_Color", color);
        }
        if (blend3 < 1)
        {
            blend3 += 0.015f;

            Color color = Color.white;
            color.a = blend3;
            // More is tinted through a _Blend shader colour rather than _Color.
            More.renderer.material.SetColor("_Blend", color);
        }

        // Starting from -0.5, -1 and -1.5, the three elements finish about 34 frames apart, the
        // last near frame 167.
        if (blend1 >= 1 && blend2 >= 1 && blend3 >= 1)
        {
            m_eState = EState.ACTIVE;
        }
    }

    private void UpdateFadeOut()
    {
        // Only blend1 drives the fade-out and is applied to every element; from 1 it lasts about
        // 0.2 s at 5 per second.
        blend1 -= 5 * Time.deltaTime;
        if (blend1 <= 0)
        {
            m_eState = EState.HIDE;
            enabled = false;
            blend1 = 0;
            // Cleared here, so the queue's flag drops only once the popup has fully faded.
            NewItemQueue.instance.new_items_available = false;
            gameObject.SetActive(false);
        }
        SetFade(blend1);
    }

    private void SetFade(float fAlpha)
    {
        Color color = Color.white;
        color.a = fAlpha;
        i1.UpdateColors(fAlpha);
        i2.UpdateColors(fAlpha);
        item1.renderer.material.SetColor("_Color", color);
        item2.renderer.material.SetColor("_Color", color);
        More.renderer.material.SetColor("_Blend", color);
    }

    public void Show()
    {
        m_fTimer = 0;

        // Counted before getItem and clearItems, so More reflects all queued items even though
        // only two are shown.
        int count = NewItemQueue.instance.GetItemsNo();

        blend1 = -0.5f;
        blend2 = -1f;
        blend3 = -1.5f;
        if (count>2)
        {
            More.SetActive(true);
        }
        else
        {
            More.SetActive(false);
        }
        Item_Shop item1st = NewItemQueue.instance.getItem();
        Item_Shop item2nd = NewItemQueue.instance.getItem();

        NewItemQueue.instance.clearItems();

        if (item1st != null)
        {
            item1.text = TSingleton<LocalizationManager>.singleton.GetText(item1st.LocalizationID);

            // The last matching type wins; with no match the icon keeps its previous IconID.
            for (int i = 0; i != 7; i++)
            {
                if (Shop.instance.isThisType(i, item1st))
                {
                    icon1.IconID = i;
                }
            }
        }

        if (item2nd != null)
        {
            item2.text = TSingleton<LocalizationManager>.singleton.GetText(item2nd.LocalizationID);

            for (int i = 0; i != 7; i++)
            {
                if (Shop.instance.isThisType(i, item2nd))
                {
                    icon2.IconID = i;
                }
            }
            item2.gameObject.SetActive(true);
            icon2.gameObject.SetActive(true);
        }
        else
        {
            // Hidden when there is no second item.
            item2.gameObject.SetActive(false);
            icon2.gameObject.SetActive(false);
        }

        // Starts every element transparent, and the negative blends keep each one at or below zero
        // alpha until its turn.
        SetFade(0);

        m_eState = EState.FADE_IN;
        enabled = true;
    }

    public void Hide()
    {
        // The fade-out starts from fully visible, whatever state the popup was in.
        blend1 = 1;
        blend2 = 1;
        blend3 = 1;
        SetFade(1f);
        m_eState = EState.FADE_OUT;
        enabled = true;
    }
}
