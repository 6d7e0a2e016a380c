// The host's part, as Unity and a scene would play it: builds the intro and a small wolf scene, sets their
// inspector fields, wires their triggers, plays the attack animations and runs the frames.
using System;
using System.Collections.Generic;
using UnityEngine;

class Player : MonoBehaviour
{
	void OnDamage(float damage)
	{
		Console.WriteLine ($"{Time.time,6:F1} player takes {damage} damage");
	}
}

static class Program
{
	/// <summary>
	/// Adds T to an object that is already active, so in this host T's Awake runs before the caller
	/// sets any of its fields.
	/// </summary>
	static T Add<T>(string name, float x, float z) where T : Component
	{
		var go = new GameObject (name);
		go.transform.position = new Vector3 (x, 0, z);
		return go.AddComponent<T> ();
	}

	static WolfAIInput Wolf(string name, float x, Region wander, Region combat)
	{
		// Inactive until every field is set, so the components' Awake runs at SetActive (true) and
		// sees these values.
		var go = new GameObject (name);
		go.SetActive (false);
		go.transform.position = new Vector3 (x, 0, 0);
		var ai = go.AddComponent<WolfAIInput> ();
		// Animator parameters are named after the fields: mecanimHasTarget drives "HasTarget".
		foreach (var field in typeof (WolfController).GetFields ()) {
			field.SetValue (go.GetComponent<WolfController> (), field.Name.Substring (7));
		}
		ai.onDamageMethod = "OnDamage";
		ai.maxStamina = 40;
		ai.staminaPerSecond = 20;
		ai.damage = 10;
		ai.memoryCD = 4;
		ai.attackCD = 2;
		ai.wanderRegion = wander;
		ai.combatRegion = combat;
		go.SetActive (true);
		return ai;
	}

	static void Main()
	{
		int attack = Animator.StringToHash ("Attack"), inAction = Animator.StringToHash ("InAction");
		var intro = new GameObject ("intro");
		intro.SetActive (false);
		intro.AddComponent<TextEffects> ().segments = new List<string> { "A cold night.", "The pack is hungry.", "Run." };
		intro.SetActive (true);
		// LoadLevel ("menuscene") ends the scene, so the intro stops and this loop exits; if the
		// intro never loads it, the loop never ends.
		while (Application.loadedLevelName != "menuscene") {
			Engine.Step (0.05f);
		}

		var wander = Add<Region> ("wander", 0, 0);
		wander.size = new Vector3 (20, 0, 20);
		var combat = Add<Region> ("combat", 5, 5);
		combat.size = new Vector3 (6, 0, 6);
		// About 65 units from the leader and 55 from the pack wolf, outside both sight ranges.
		var player = Add<Player> ("player", 60, 5).transform;
		var leaderAI = Wolf ("leader", -5, wander, combat);
		var packAI = Wolf ("pack wolf", 5, wander, combat);
		var leader = leaderAI.gameObject.AddComponent<WolfAILeader> ();
		leader.howlCD = 10;
		leader.howlDuration = 1.5f;
		leader.hearHowlTriggerEvent = new TriggerEvent ();
		leader.hearHowlTriggerEvent.AddListener (packAI.OnHear);
		// One leader sighting feeds both its AI and its leader component, in the order they were
		// added.
		var leaderSight = new TriggerEvent ();
		leaderSight.AddListener (leaderAI.OnEnterLOS);
		leaderSight.AddListener (leader.OnEnterLOS);
		var packSight = new TriggerEvent ();
		packSight.AddListener (packAI.OnEnterLOS);

		var info = new TriggerEventInfo { target = player };
		var wolves = new [] { (ai: leaderAI, sight: leaderSight, range: 22f), (ai: packAI, sight: packSight, range: 2f) };
		var seen = new bool[2];
		var actionEnd = new float[2];
		var shown = new string[2];
		float start = Time.time;
		while (Time.time - start < 45) {
			Engine.Step (0.05f);
			// The player comes near the pack for 14 s, then runs away faster than a wolf.
			float t = Time.time - start;
			// For t < 6, x is 60; up to t = 20, x is 5, which puts the player on the combat
			// region's centre; after that x grows by 8 a second, reaching 45 at t = 25.
			player.position = new Vector3 (t < 6 ? 60 : 5 + 8 * Math.Max (t - 20, 0), 0, 5);
			for (int i = 0; i < 2; i++) {
				var (ai, sight, range) = wolves[i];
				var animator = ai.GetComponent<Animator> ();
				var controller = ai.GetComponent<WolfController> ();
				float distance = Vector3.Distance (ai.transform.position, player.position);
				// < binds tighter than !=, so this holds only on the frame the player crosses the
				// range.
				if (distance < range != seen[i]) {
					seen[i] = !seen[i];
					if (seen[i]) {
						sight.Invoke (info);
					} else {
						// Only the wolf's AI is told the player has left; the leader component
						// gets no exit call.
						ai.OnExitLOS (info);
					}
				}
				if (distance < 1) {
					ai.OnCenterAttack (info);
				}
				// As the animator would: an attack raises the in-action flag for 0.5 s and hits at its end.
				if (animator.GetBool (attack)) {
					animator.ResetTrigger (attack);
					animator.SetBool (inAction, true);
					actionEnd[i] = Time.time + 0.5f;
					Console.WriteLine ($"{Time.time,6:F1} {ai.gameObject.name} attacks");
				} else if (controller.InAction () && Time.time >= actionEnd[i]) {
					ai.OnHitTarget (info);
					animator.SetBool (inAction, false);
				}
				string state = $"{ai.wolfAIMode} Sleep={controller.IsSleeping ()} Howl={controller.IsHowling ()} HasTarget={animator.GetBool (Animator.StringToHash ("HasTarget"))}";
				// Printed only on change, so the output lists state transitions.
				if (state != shown[i]) {
					Console.WriteLine ($"{Time.time,6:F1} {ai.gameObject.name}: {state}");
					shown[i] = state;
				}
			}
		}
	}
}
