/*
 * Makes a leader wolf howl when something enters its sight: Howl waits for any current action to
 * end, sets the howl animation and fires hearHowlTriggerEvent with the same sighting info. It then
 * ends the howl and blocks further howls for howlCD seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(WolfController))]
public class WolfAILeader : MonoBehaviour
{
	[Range(0.0f, 60.0f)]
	public float howlCD;
	[Range(0.0f, 2.0f)]
	public float howlDuration;
	public TriggerEvent hearHowlTriggerEvent;

	private bool canHowl = false;
	private WolfController controller;

	private void Awake()
	{
		controller = GetComponent<WolfController> ();
		canHowl = true;
	}

	public void OnEnterLOS(TriggerEventInfo info)
	{
		if (!canHowl)
		{
			return;
		}
		StartCoroutine (Howl (info));
	}

	private IEnumerator Howl(TriggerEventInfo info)
	{
		// Cleared before the wait, so sightings during the wait or the cooldown start no second
		// howl.
		canHowl = false;
		while (controller.InAction ()) {
			yield return null;
		}
		controller.BeginHowl ();
		hearHowlTriggerEvent.Invoke (info);
		yield return new WaitForSeconds (howlDuration);
		controller.EndHowl ();
		yield return new WaitForSeconds (howlCD);
		canHowl = true;
		yield return null;
	}
}
