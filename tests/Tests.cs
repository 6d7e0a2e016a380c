using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Tests
{
	/// <summary>
	/// Takes the wolves' damage by name: Wolf sets onDamageMethod to "Hurt", and the hits add up in
	/// damage.
	/// </summary>
	class Target : MonoBehaviour
	{
		public float damage;

		void Hurt(float amount)
		{
			damage += amount;
		}
	}

	// Each test plays its own scene; the stand-in's scene is static, so they run one at a time.
	public Tests()
	{
		// Also sets loadedLevelName to "test", which the intro test checks before the intro's own
		// load.
		Application.LoadLevel ("test");
	}

	static T Make<T>(Vector3 position, Action<T> set = null) where T : Component
	{
		var go = new GameObject (typeof (T).Name);
		go.SetActive (false);
		go.transform.position = position;
		var component = go.AddComponent<T> ();
		// Null for components without a WolfController, such as Region or Target, which skip the
		// naming step.
		var controller = go.GetComponent<WolfController> ();
		// Animator parameters are named after the fields: mecanimHasTarget drives "HasTarget".
		if (controller != null) {
			foreach (var field in typeof (WolfController).GetFields ()) {
				field.SetValue (controller, field.Name.Substring (7));
			}
		}
		set?.Invoke (component);
		go.SetActive (true);
		return component;
	}

	static WolfAIInput Wolf(float stamina = 100, Action<WolfAIInput> set = null)
	{
		// Each wolf gets its own 20 by 20 region at the origin, used for both wander and combat.
		var region = Make<Region> (Vector3.zero, r => r.size = new Vector3 (20, 0, 20));
		return Make<WolfAIInput> (Vector3.zero, ai => {
			ai.stamina = stamina;
			ai.wanderRegion = ai.combatRegion = region;
			// memoryCD 2 and attackCD 1 set the timings the tests below check; each hit does 5
			// damage.
			ai.memoryCD = 2;
			ai.attackCD = 1;
			ai.damage = 5;
			ai.onDamageMethod = "Hurt";
			set?.Invoke (ai);
		});
	}

	/// <summary>
	/// Each call makes a new Target, so damage is counted per info; it stands at (5, 0, 5) by
	/// default.
	/// </summary>
	static TriggerEventInfo Info(float x = 5, float z = 5) => new TriggerEventInfo { target = Make<Target> (new Vector3 (x, 0, z)).transform };

	static float Damage(TriggerEventInfo info) => info.target.GetComponent<Target> ().damage;

	static int Id(string name) => Animator.StringToHash (name);

	static Animator Anim(Component c) => c.GetComponent<Animator> ();

	static bool Flag(Component c, string name) => Anim (c).GetBool (Id (name));

	static void InAction(Component c, bool value) => Anim (c).SetBool (Id ("InAction"), value);

	static void Run(float seconds)
	{
		// Rounding makes 1.3 s give 13 steps even though 1.3f / 0.1f may not be exactly 13.
		for (int i = 0; i < Math.Round (seconds / 0.1f); i++) {
			Engine.Step (0.1f);
		}
	}

	[Fact]
	public void IntroFadesCaptionsInTurnThenLoadsMenu()
	{
		var intro = Make<TextEffects> (Vector3.zero, t => {
			t.segments = new List<string> { "a", "b" };
			t.totalDuration = 2;
		});
		// Times add up: the checks fall at 0.2, 1.5, 5.0, 16.8 and 17.1 s.
		Run (0.2f);
		Assert.Equal (0.1f, intro.alphaLevel, 3);
		Run (1.3f);
		Assert.Equal ((0, 1f), (intro.currSegment, intro.alphaLevel));
		Run (3.5f);
		Assert.Equal ((1, 1f), (intro.currSegment, intro.alphaLevel));
		Run (11.8f);
		// At 16.8 s the transitions have stopped at alpha 0 but the level is still "test"; the
		// load follows within 0.3 s.
		Assert.Equal ((false, 0f, "test"), (intro.startTransitions, intro.alphaLevel, Application.loadedLevelName));
		Run (0.3f);
		Assert.Equal ("menuscene", Application.loadedLevelName);
	}

	[Fact]
	public void SightLocksOnThenForgetsAfterMemory()
	{
		var ai = Wolf ();
		var info = Info ();
		ai.OnEnterLOS (info);
		Assert.Equal ((WolfAIMode.Combat, true), (ai.wolfAIMode, Flag (ai, "HasTarget")));
		ai.OnExitLOS (info);
		// With memoryCD 2 the wolf is still fighting 1.8 s after losing sight and has forgotten by
		// 2.2 s.
		Run (1.8f);
		Assert.Equal (WolfAIMode.Combat, ai.wolfAIMode);
		Run (0.4f);
		Assert.Equal ((WolfAIMode.Wander, false), (ai.wolfAIMode, Flag (ai, "HasTarget")));
	}

	[Fact]
	public void SightIgnoredAsleepAndSeenAgainBeforeMemoryKeepsTarget()
	{
		var sleeper = Wolf (0);
		var info = Info ();
		// One step lets the stamina-0 wolf fall asleep, so the sighting after it is ignored.
		Run (0.1f);
		sleeper.OnEnterLOS (info);
		Assert.Equal ((WolfAIMode.Sleep, false), (sleeper.wolfAIMode, Flag (sleeper, "HasTarget")));
		var ai = Wolf ();
		ai.OnEnterLOS (info);
		ai.OnExitLOS (info);
		Run (1);
		// Seen again 1 s after losing sight; 2 s later, 3 s after the loss and past memoryCD, it
		// still holds the target.
		ai.OnEnterLOS (info);
		Run (2);
		Assert.Equal ((WolfAIMode.Combat, true), (ai.wolfAIMode, Flag (ai, "HasTarget")));
	}

	[Fact]
	public void NoiseSendsWanderingWolfToItsTargetThenWander()
	{
		var ai = Wolf (50);
		var info = Info ();
		ai.OnHear (info);
		Assert.Equal ((WolfAIMode.Alert, 100f), (ai.wolfAIMode, ai.stamina));
		// At most 100 steps, 10 s, for the wolf to reach the noise and leave Alert.
		for (int i = 0; i < 100 && ai.wolfAIMode == WolfAIMode.Alert; i++) {
			Engine.Step (0.1f);
		}
		Assert.Equal (WolfAIMode.Wander, ai.wolfAIMode);
		Assert.Equal (0, Vector3.Distance (ai.transform.position, info.target.position), 3);
	}

	[Fact]
	public void NoiseIgnoredInCombatAndWakesSleeper()
	{
		var info = Info ();
		var fighter = Wolf ();
		fighter.OnEnterLOS (info);
		fighter.OnHear (info);
		Assert.Equal (WolfAIMode.Combat, fighter.wolfAIMode);
		var sleeper = Wolf (0);
		Run (0.2f);
		Assert.True (Flag (sleeper, "Sleep"));
		sleeper.OnHear (info);
		// The wolf sleeps within 0.2 s of starting with stamina 0; the noise must wake it within
		// 2.5 s.
		Run (2.5f);
		Assert.False (Flag (sleeper, "Sleep"));
	}

	[Fact]
	public void WanderingSpendsStaminaByDistanceSleepsAndWakes()
	{
		var ai = Wolf (0, w => {
			w.maxStamina = 10;
			w.staminaPerSecond = 10;
		});
		// Distance walked before each change of the Sleep flag.
		var walkedBefore = new List<float> ();
		float walked = 0;
		// Up to 60 s, stopping after three changes: falling asleep, waking and falling asleep
		// again.
		for (int i = 0; i < 600 && walkedBefore.Count < 3; i++) {
			var before = ai.transform.position;
			bool wasSleeping = Flag (ai, "Sleep");
			Engine.Step (0.1f);
			walked += Vector3.Distance (before, ai.transform.position);
			if (Flag (ai, "Sleep") != wasSleeping) {
				walkedBefore.Add (walked);
				walked = 0;
			}
		}
		// Starting with stamina 0, it sleeps before walking at all; after waking it must walk
		// between 10 and 40 units before sleeping again.
		Assert.Equal (0, walkedBefore[0]);
		Assert.InRange (walkedBefore[2], 10, 10 + 20 * 1.5f);
	}

	[Fact]
	public void CombatWalksInCombatRegionThenChasesTarget()
	{
		// A 2 by 2 combat region at (0, 0, 10), off the straight line between the wolf at (-10, 0,
		// 0) and the target at (10, 0, 0).
		var combat = Make<Region> (new Vector3 (0, 0, 10), r => r.size = new Vector3 (2, 0, 2));
		var ai = Wolf (100, w => w.combatRegion = combat);
		ai.transform.position = new Vector3 (-10, 0, 0);
		var info = Info (10, 0);
		ai.OnEnterLOS (info);
		bool inRegion = false;
		// Over 15 s the wolf must pass within 1.5 of the region's centre at some point and end on
		// the target.
		for (int i = 0; i < 150; i++) {
			Engine.Step (0.1f);
			inRegion |= Vector3.Distance (ai.transform.position, combat.transform.position) < 1.5f;
		}
		Assert.True (inRegion);
		Assert.Equal (0, Vector3.Distance (ai.transform.position, info.target.position), 3);
	}

	[Fact]
	public void AttacksSetSideAndVariationAndHitsDamageThenWaitCooldown()
	{
		var ai = Wolf ();
		var info = Info ();
		ai.OnEnterLOS (info);
		var attacks = new (Action<TriggerEventInfo> attack, float side)[] { (ai.OnLeftAttack, -0.5f), (ai.OnRightAttack, 0.5f), (ai.OnCenterAttack, 0) };
		foreach (var (attack, side) in attacks) {
			attack (info);
			Assert.True (Flag (ai, "Attack"));
			Assert.Equal (side, Anim (ai).GetFloat (Id ("TargetSide")));
			Assert.InRange (Anim (ai).GetInteger (Id ("Variation")), 0, 2);
			// The test plays the animator: clear the trigger, raise InAction, hit during it, then
			// lower it.
			Anim (ai).ResetTrigger (Id ("Attack"));
			InAction (ai, true);
			Run (0.1f);
			ai.OnHitTarget (info);
			InAction (ai, false);
			Run (0.1f);
			// Only 0.2 s after the last attack, inside attackCD 1, so none starts; the 1.2 s wait
			// then clears the cooldown, and three hits of 5 make 15.
			attack (info);
			Assert.False (Flag (ai, "Attack"));
			Run (1.2f);
		}
		Assert.Equal (15, Damage (info));
	}

	[Fact]
	public void AttackSkippedWithoutTargetAndNoDamageOutsideAction()
	{
		var info = Info ();
		var unlocked = Wolf ();
		unlocked.OnCenterAttack (info);
		Assert.False (Flag (unlocked, "Attack"));
		unlocked.OnEnterLOS (info);
		unlocked.OnCenterAttack (info);
		Assert.True (Flag (unlocked, "Attack"));
		var ai = Wolf ();
		ai.OnEnterLOS (info);
		ai.OnCenterAttack (info);
		// Hits before InAction is raised and after it is lowered both do no damage.
		ai.OnHitTarget (info);
		InAction (ai, true);
		Run (0.1f);
		InAction (ai, false);
		Run (0.1f);
		ai.OnHitTarget (info);
		Assert.Equal (0, Damage (info));
	}

	static WolfAILeader Leader(WolfAIInput pack)
	{
		// The wolf is already active, so WolfAILeader's Awake runs on AddComponent, before these
		// fields are set.
		var leader = Wolf ().gameObject.AddComponent<WolfAILeader> ();
		leader.howlDuration = 1;
		leader.howlCD = 3;
		leader.hearHowlTriggerEvent = new TriggerEvent ();
		leader.hearHowlTriggerEvent.AddListener (pack.OnHear);
		return leader;
	}

	[Fact]
	public void LeaderHowlsForItsDurationAndPackHears()
	{
		var pack = Wolf ();
		var leader = Leader (pack);
		leader.OnEnterLOS (Info ());
		// Sighting starts the howl at once, and the pack wolf, listening on the howl event, turns
		// Alert.
		Assert.Equal ((true, WolfAIMode.Alert), (Flag (leader, "Howl"), pack.wolfAIMode));
		// With howlDuration 1 it is still howling at 0.9 s and has stopped by 1.1 s.
		Run (0.9f);
		Assert.True (Flag (leader, "Howl"));
		Run (0.2f);
		Assert.False (Flag (leader, "Howl"));
	}

	[Fact]
	public void HowlWaitsForActionAndNotAgainWithinCooldown()
	{
		var leader = Leader (Wolf ());
		var info = Info ();
		InAction (leader, true);
		leader.OnEnterLOS (info);
		// While InAction is raised the howl waits; it starts in the first step after the flag is
		// lowered, at 0.6 s.
		Run (0.5f);
		Assert.False (Flag (leader, "Howl"));
		InAction (leader, false);
		Run (0.1f);
		Assert.True (Flag (leader, "Howl"));
		Run (2);
		// At 2.6 s, inside howlCD 3, a new sighting starts no howl; at 5.2 s one starts at once,
		// before any step.
		leader.OnEnterLOS (info);
		Run (0.1f);
		Assert.False (Flag (leader, "Howl"));
		Run (2.5f);
		leader.OnEnterLOS (info);
		Assert.True (Flag (leader, "Howl"));
	}

	[Fact]
	public void ControllerActionsSetTheirFlagsAndTriggers()
	{
		// Facing 90 degrees makes forward (sin 90, 0, cos 90) = (1, 0, 0), so the jump must end at
		// (1, 0, 0) after 1 s.
		var wolf = Make<WolfController> (Vector3.zero, c => c.transform.eulerAngles = new Vector3 (0, 90, 0));
		wolf.BeginEat ();
		Assert.True (wolf.IsEating ());
		wolf.EndEat ();
		Assert.False (wolf.IsEating ());
		wolf.QuickTurnAround ();
		Assert.True (Flag (wolf, "TurnAround"));
		Assert.InRange (Anim (wolf).GetInteger (Id ("Variation")), 0, 1);
		wolf.JumpForward ();
		Assert.True (Flag (wolf, "JumpForward"));
		Run (1);
		Assert.Equal (0, Vector3.Distance (wolf.transform.position, new Vector3 (1, 0, 0)), 3);
	}

	[Fact]
	public void ControllerActionsSkippedWhileActionPlays()
	{
		var wolf = Make<WolfController> (Vector3.zero);
		// Locked on its own transform so Attack has a target and only InAction can stop it.
		wolf.LockOnTarget (wolf.transform);
		InAction (wolf, true);
		wolf.BeginEat ();
		wolf.Sleep ();
		wolf.BeginHowl ();
		wolf.Attack (0);
		wolf.QuickTurnAround ();
		wolf.JumpForward ();
		foreach (var name in new [] { "Eat", "Sleep", "Howl", "Attack", "TurnAround", "JumpForward" }) {
			Assert.False (Flag (wolf, name), name);
		}
	}

	[Fact]
	public void LocomotionMovesAlongFacingAndTurnsAboutUp()
	{
		var wolf = Make<WolfController> (Vector3.zero);
		// A 0.5 s step sets Time.deltaTime; the asserted (1, 1, 180) matches each rate scaled by
		// it: Move (2) goes 1 along +z, Turn (180) turns to 90, and MoveAndTurn goes 1 along +x
		// before reaching 180.
		Engine.Step (0.5f);
		wolf.Move (2);
		wolf.Turn (180);
		wolf.MoveAndTurn (2, 180);
		var position = wolf.transform.position;
		Assert.Equal ((1f, 1f, 180f), (MathF.Round (position.x, 3), MathF.Round (position.z, 3), wolf.transform.eulerAngles.y));
	}
}
