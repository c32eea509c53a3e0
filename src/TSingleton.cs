/*
 * Keeps one instance of T per type in a static field. The first Awake claims the field and any
 * later instance destroys its GameObject, so subclasses that override Awake must call the base.
 */
using UnityEngine;

public class TSingleton<T> : MonoBehaviour where T : class 
{
	
	private static T ms_Singleton;
	
	public static T singleton 
	{
		get
		{
			// Creates a GameObject holding T; the new component's Awake assigns ms_Singleton
			// during AddComponent.
			if(ms_Singleton==null)
			{
				GameObject goSingleton = new GameObject();
				goSingleton.AddComponent(typeof(T));
			}
			return ms_Singleton;
		}
	}
	
	protected virtual void Awake()
	{
		if (ms_Singleton == null) {
			
			ms_Singleton = this as T;
		} 
		else 
		{
			Object.Destroy(this.gameObject);
		}
	}
	
	protected virtual void OnDestroy()
	{
		// Only the registered instance clears the field, so a destroyed duplicate leaves it
		// intact.
		if (ms_Singleton == this as T) {
			ms_Singleton = null;
		}
	}
}
