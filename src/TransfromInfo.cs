/*
 * Records the world position and rotation of Transform t into public fields when Set is run from
 * the context menu.
 */
using UnityEngine;

[AddComponentMenu("XNA/TransfromInfo")]
public class TransfromInfo : MonoBehaviour
{
    public Vector3 globalPos = Vector3.zero;
    public Quaternion globalRot = Quaternion.identity;

    public Transform t;

    [ContextMenu("Set")]
    public void Set()
    {
        globalPos = t.position;
        globalRot = t.rotation;
    }
}
