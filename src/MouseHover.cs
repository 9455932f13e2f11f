/*
 * Shows toggleGameObject while the pointer is over this UI element and hides it on exit, skipping
 * an unassigned or destroyed target.
 */
using UnityEngine;
using UnityEngine.EventSystems; 

public class MouseHover : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler {

	public GameObject toggleGameObject;

	public void OnPointerEnter(PointerEventData eventData)
	{
		if(toggleGameObject){
			toggleGameObject.SetActive(true);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if(toggleGameObject){
			toggleGameObject.SetActive(false);
		}
	}
}
