/*
 * Shows _OnPressRenderer instead of this object's renderer while mouse button 0 is held over
 * _Button. The normal renderer comes back when the pointer leaves or is released.
 */
using UnityEngine;

public class IconScale : MonoBehaviour {
	public Collider _Button;
	public Renderer _OnPressRenderer;
	
	private Renderer m_CoRenderer;
	
	void Start(){
		m_CoRenderer = renderer;
		_OnPressRenderer.enabled = false;
	}
	
	void Update () {
		if (Input.GetMouseButton (0)) {
			RaycastHit hit;
			if (_Button.Raycast (GameMenu.instance.GUICamera.ScreenPointToRay (Input.mousePosition), out hit, 100)) {
				m_CoRenderer.enabled = false;
				_OnPressRenderer.enabled = true;
			} else {
				m_CoRenderer.enabled = true;
				_OnPressRenderer.enabled = false;
			}
		} else if (Input.GetMouseButtonUp(0)){
			m_CoRenderer.enabled = true;
			_OnPressRenderer.enabled = false;
		}
	}
}
