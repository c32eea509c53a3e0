/*
 * Base for show/hide dialogs: subclasses override Visible, IsActive and Reset and call the two end
 * callbacks; by default a dialog counts as always visible and active.
 */
using UnityEngine;

public class DialogInOut : MonoBehaviour
{
    public delegate void delegateInOutEnd();
    public delegateInOutEnd _EvShowingEnd;
    public delegateInOutEnd _EvHidingEnd;

    public virtual bool Visible
    {
        set
        {
        }
        get
        {
            return true;
        }
    }

    public virtual bool IsActive
    {
        get
        {
            return true;
        }
    }

    public virtual void Reset()
    {
        print("Metoda niezdefiniowana");
    }


}
