/*
 * Recolors a set of UI objects between normalColor and hoverColor as the pointer enters and leaves
 * this element. Start caches the Image and Text components found on each listed object and applies
 * normalColor. The pointer handlers then recolor only those cached components.
 */
using UnityEngine;
using UnityEngine.EventSystems; 
using UnityEngine.UI; 
using System.Collections.Generic;

public class MouseHoverColorChange : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler {

	public List<GameObject> colorChangeGameObjects = new List<GameObject>();
	private List<Image> colorChangeImages  = new List<Image>();
	private List<Text> colorChangeText  = new List<Text>();
	public Color normalColor = new Color(1,1,1,1);
	public Color hoverColor = new Color(1,1,1,1);

	/// <summary>
	/// Runs once, so objects added to colorChangeGameObjects later are never recolored. An object
	/// with both an Image and a Text is tracked in both lists.
	/// </summary>
	public void Start(){
		for(int i = 0; i < colorChangeGameObjects.Count; i++){
			Image img = colorChangeGameObjects[i].GetComponent<Image>();
			if(img!=null){
				colorChangeImages.Add(img);
				img.color = normalColor;
			}
			Text txt = colorChangeGameObjects[i].GetComponent<Text>();
			if(txt!=null){
				colorChangeText.Add(txt);
				txt.color = normalColor;
			}
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		for(int i = 0; i < colorChangeImages.Count; i++){
			colorChangeImages[i].color = hoverColor;
		}
		for(int i = 0; i < colorChangeText.Count; i++){
			colorChangeText[i].color = hoverColor;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		for(int i = 0; i < colorChangeImages.Count; i++){
			colorChangeImages[i].color = normalColor;
		}
		for(int i = 0; i < colorChangeText.Count; i++){
			colorChangeText[i].color = normalColor;
		}
	}
}
