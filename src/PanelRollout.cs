/*
 * Slides a panel horizontally between x = width, where it rests on start, and x = 0. Rollout
 * toggles between the two and swaps the button sprite. targetPosition is static, so every instance
 * shares one target.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelRollout : MonoBehaviour {

	public static int targetPosition = 0; //if this is -1, it chosoes latyer :D

	public RectTransform panel;
	public Image button;
	public Sprite image_left, image_right;

	public int width = 320;

	void Start(){
		targetPosition = width;
		int pos = width;
		Vector3 v3 = panel.anchoredPosition;
		v3.x = pos;
		panel.anchoredPosition = v3;
	}
	
	// Update is called once per frame
	void Update () {
		if(targetPosition == -1) targetPosition = width;

		int pos = (int)panel.anchoredPosition.x;
		if(pos != targetPosition){
			if(pos > targetPosition){
				// Each frame moves a fraction of the remaining distance plus one pixel, so the
				// panel always arrives. Going from 320 toward 0 with deltaTime 0.016, mv =
				// floor(40.96)+1 = 41, which gives 279.
				int mv = Mathf.FloorToInt((pos - targetPosition) * Time.deltaTime * 8) + 1;
				if(pos - mv <= targetPosition){
					pos = targetPosition;
				}else{
					pos -= mv;
				}
			}else{
				int mv = Mathf.FloorToInt((targetPosition - pos) * Time.deltaTime * 8) + 1;
				if(pos + mv >= targetPosition){
					pos = targetPosition;
				}else{
					pos += mv;
				}
			}
			Vector3 v3 = panel.anchoredPosition;
			v3.x = pos;
			panel.anchoredPosition = v3;
		}
	}

	public void Rollout(){
		if(targetPosition == width){
			targetPosition = 0;
			button.sprite = image_right;
		}else{
			targetPosition = width;
			button.sprite = image_left;
		}
	}
}
