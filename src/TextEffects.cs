/*
 * Displays a list of text segments one at a time, fading each in, holding it, then fading it out.
 * OnGUI starts the per-segment transition coroutine, which advances the index when finished or
 * stops drawing after the last segment. A separate 17-second timer loads the menu scene regardless
 * of progress.
 */
using UnityEngine;

public class TextEffects : MonoBehaviour {
	
	public int currSegment = 0;
	public GUISkin skin;
	public float alphaLevel = 0;
	public float totalDuration = 13f;
	public float fadeSpeed = 0.1f;
	public bool startTransitions = true;

	private System.Collections.Generic.List<bool> callFade;
	private float segmentDuration;
	public System.Collections.Generic.List<string> segments;
	
	private System.Collections.IEnumerator wait() {
	        yield return new WaitForSeconds (17);
	        Application.LoadLevel ("menuscene");
	    }


	void Awake () {
		StartCoroutine(wait());
		// Hold time is split evenly, e.g. 13 seconds over 4 segments gives 3.25 seconds each.
		segmentDuration = totalDuration/segments.Count;
		callFade = new System.Collections.Generic.List<bool>();
		for(int i = 0; i < segments.Count; i++)
			callFade.Add (true);
	}
	
	void OnGUI () {
		if(!startTransitions)
			return;
		
		GUI.skin = skin;
		string str = segments[currSegment];
		
		// OnGUI runs several times per frame; TextTransition clears this flag before its first
		// yield, so each segment starts only one transition.
		if(callFade[currSegment])
			StartCoroutine(TextTransition());
		
		Color tempColor = GUI.contentColor;
		tempColor.a = alphaLevel;
		GUI.contentColor = tempColor;
		GUILayout.BeginArea(new Rect(Screen.width/2 - 150 , Screen.height/2, 1000, 500));
		GUILayout.Label(str);
		GUILayout.EndArea();
	}
	
	System.Collections.IEnumerator TextTransition() {
		callFade[currSegment] = false;
		yield return StartCoroutine(FadeTextIn());
		yield return new WaitForSeconds(segmentDuration);
		yield return StartCoroutine(FadeTextOut());
		
		if(currSegment < segments.Count-1)
			currSegment++;
		else {
			// OnGUI then returns early, so nothing is drawn after the last segment.
			startTransitions = false;
		}
			
	}
	
	System.Collections.IEnumerator FadeTextIn() {
		// Each frame adds fadeSpeed; at 0.1 roughly ten frames take alpha from 0 to 1.
		float tempAlpha = alphaLevel;
		while(tempAlpha < 1) {
			alphaLevel = tempAlpha;
			yield return null;
			tempAlpha += fadeSpeed;
		}
		alphaLevel = 1;
	}
	
	System.Collections.IEnumerator FadeTextOut() {
		float tempAlpha = alphaLevel;
		
		while(tempAlpha > 0) {
			alphaLevel = tempAlpha;
			yield return null;
			tempAlpha -= fadeSpeed;
		}
		alphaLevel = 0;
	}

}
