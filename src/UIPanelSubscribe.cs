/*
 * Cross-fades between named UI panels using each panel's `CanvasGroup`. Each panel adds itself to
 * `panels` under `UIName` in `Start`. `transitionTo` makes the target the current panel with
 * interaction on, and moves the old one to `lastPanel` with interaction off. `processTransition`,
 * fed a frame's delta time, counts `transition` down from 1 to 0 over `transitionTime` (0.1 s).
 * Meanwhile it sets `lastPanel` alpha to `transition` and `currentPanel` alpha to 1-`transition`.
 * An empty name fades everything out, and an unknown name is ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPanelSubscribe : MonoBehaviour
{
	public string UIName = "No Name";
	public static Dictionary<string, UIPanelSubscribe> panels = new Dictionary<string, UIPanelSubscribe>();

	private CanvasGroup cg;
	private static UIPanelSubscribe currentPanel = null;
	private static UIPanelSubscribe lastPanel = null;
	private static float transition = 0.0f;
	private static float transitionTime = 0.1f;

	public static string getCurrentTarget() {
		if (currentPanel != null) {
			return currentPanel.UIName;
		}
		return string.Empty;
	}


	public static void transitionTo(string panel) {
		if (panel == string.Empty) {
			if (currentPanel != null) {
				currentPanel.setInteraction(false);
			}
			// A panel still fading out from an earlier change is hidden at once.
			if (lastPanel != null) {
				lastPanel.setOpacity(0.0f);
			}
			lastPanel = currentPanel;
			currentPanel = null;
			transition = 1.0f;
			return;
		}

		UIPanelSubscribe target = null;
		if (!panels.TryGetValue(panel, out target)) {
			return;
		}

		// Retargeting mid-fade continues from the current blend instead of restarting. For
		// example, at transition 0.3 the target is set to alpha 0.3 and transition becomes 0.7, so
		// the next `processTransition` shows it at 1-0.7 = 0.3 and fades it in from there. The
		// panel that was fading out is hidden at once.
		if (transition > 0.0f) {
			target.setOpacity(transition);
			transition = 1.0f - transition;
			if (lastPanel != null) {
				lastPanel.setOpacity(0.0f);
			}
			if (currentPanel != null) {
				currentPanel.setInteraction(false);
			}

			lastPanel = currentPanel;
			currentPanel = target;
			currentPanel.setInteraction(true);
		} else {
			transition = 1.0f;
			lastPanel = currentPanel;
			currentPanel = target;

			if (lastPanel != null) {
				lastPanel.setInteraction(false);
			}
			currentPanel.setInteraction(true);
		}
	}

	public static void processTransition(float timeDelta) {
		if (transition > 0.0f) {
			//Determine how much to darken
			float transDiff = timeDelta / transitionTime;
			// For example, a 0.05 s frame takes 0.5 off `transition`. Clamping at 0 lets the
			// equality test below end the fade exactly.
			transition = Mathf.Max(0.0f,transition-transDiff);

			//Set opacities
			if (lastPanel != null) {
				lastPanel.setOpacity(transition);
			}
			if (currentPanel != null) {
				currentPanel.setOpacity(1.0f-transition);
			}
			//Clean up transitions
			if (transition == 0.0f) {
				lastPanel = null;
			}
		}
	}

	//For each panel
	public void setOpacity (float opacity) {
		cg.alpha = opacity;
	}

	public void setInteraction (bool active) {
		cg.interactable = active;
		cg.blocksRaycasts = active;
	}

	// Initialization
	private void Start () {
		UIPanelSubscribe.panels[this.UIName] = this;
		cg = this.GetComponent<CanvasGroup>();
	}
}
