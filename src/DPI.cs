/*
 * Publishes the last awakened instance along with its inspector-set dpi value.
 */
using UnityEngine;
 
public class DPI : MonoBehaviour
{
    public static DPI instance;
    
    public float dpi;
    void Awake()
    {
        instance = this;
    }
}
