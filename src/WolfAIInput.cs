/*
 * Runs a wolf's behaviour as a mode machine: MainLoop, started in Start, repeatedly runs the
 * coroutine for the current WolfAIMode, and each of those loops until the mode changes. Sight,
 * hearing, hit and attack handlers can set the target and mode on any frame, so every wait loop
 * rechecks the mode. Movement goes through the NavMeshAgent, while attacks, sleep and target lock
 * go through WolfController, whose in-action flag gates attacks and damage. Wandering spends
 * stamina and sleeping refills it.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(WolfController))]
[RequireComponent(typeof(NavMeshAgent))]
public class WolfAIInput : MonoBehaviour
{
	public WolfAIMode wolfAIMode = WolfAIMode.Wander;
	public string onDamageMethod;
	[Range(0.0f, 1000.0f)]
	public float maxStamina = 100.0f;
	[Range(1.0f, 100.0f)]
	public float staminaPerSecond = 1.0f;
	[Range(1.0f, 100.0f)]
	public float damage;

	public Region wanderRegion = null;
	public Region combatRegion = null;

	/// <summary>
	/// Cleared by AttackCD for an attack plus its cooldown; while it is false the attack handlers
	/// do nothing and Combat stops chasing the target.
	/// </summary>
	private bool canAttack = false;
	/// <summary>
	/// True only while the controller is in the action an attack started, which is the only time
	/// OnHitTarget deals damage.
	/// </summary>
	private bool canDamage = false;

	[Range(0.0f, 1000.0f)]
	public float stamina = 0.0f;
	[Range(0.0f, 60.0f)]
	public float memoryCD;
	[Range(0.0f, 10.0f)]
	public float attackCD;

	private Coroutine waitToForgetCoroutine = null;

	private Transform target;
	private WolfController controller;
	private NavMeshAgent agent;

	private void Awake()
	{
		controller = GetComponent<WolfController> ();
		agent = GetComponent<NavMeshAgent> ();
		canAttack = true;
		canDamage = false;
	}

	private void Start()
	{
		StartCoroutine (MainLoop());
	}

	#region enter/exit LOS
	public void OnEnterLOS(TriggerEventInfo info)
	{
		AcquireTarget (info);
	}

	public void OnExitLOS(TriggerEventInfo info)
	{
		// Restarting the timer makes only the latest exit count, and AcquireTarget stops it when
		// the target is seen again.
		if (waitToForgetCoroutine != null) {
			StopCoroutine (waitToForgetCoroutine);
		}
		waitToForgetCoroutine = StartCoroutine (WaitToForget (info));
	}
	#endregion

	public void OnHear(TriggerEventInfo info)
	{
		// Hearing never overrides combat, and the refilled stamina carries into the Wander that
		// follows Alert.
		if (wolfAIMode == WolfAIMode.Combat) {
			return;
		}
		this.target = info.target;
		wolfAIMode = WolfAIMode.Alert;
		this.stamina = this.maxStamina;
	}

	public void OnHitTarget(TriggerEventInfo info)
	{
		if (!canDamage)
		{
			return;
		}
		target.SendMessage (onDamageMethod, damage, SendMessageOptions.DontRequireReceiver);
	}

	#region targeting
	private void AcquireTarget(TriggerEventInfo info)
	{
		if (wolfAIMode == WolfAIMode.Sleep) {
			return;
		}
		if (waitToForgetCoroutine != null) {
			StopCoroutine (waitToForgetCoroutine);
		}
		target = info.target;
		controller.LockOnTarget (target);
		wolfAIMode = WolfAIMode.Combat;
	}

	private void OnLooseTarget(TriggerEventInfo info)
	{
		if (wolfAIMode != WolfAIMode.Combat) {
			return;
		}
		controller.LooseTarget ();
		wolfAIMode = WolfAIMode.Wander;
	}
	#endregion

	private bool AtDestination()
	{
		// Counts the wolf as arrived once the agent's desired velocity squared is below 0.1, which
		// is a speed of about 0.32.
		return agent.desiredVelocity.sqrMagnitude < 0.1f;
	}


	#region coroutine

	private IEnumerator MainLoop()
	{
		while (true) {
			switch (wolfAIMode) {
			case WolfAIMode.Combat:
				yield return Combat ();
				break;
			case WolfAIMode.Sleep:
				yield return Sleep ();
				break;
			case WolfAIMode.Wander:
				yield return Wander ();
				break;
			case WolfAIMode.Alert:
				yield return Alert ();
				break;
			}
			yield return null;
		}
	}

	private IEnumerator Combat()
	{
		while (wolfAIMode == WolfAIMode.Combat) {
			agent.SetDestination (combatRegion.RandomPointOnNavMesh ());
			yield return WaitTillDestination ();
			if (wolfAIMode != WolfAIMode.Combat) {
				break;
			}
			// After reaching a random point, chase the target each frame until an attack clears
			// canAttack, then pick a new point during the cooldown.
			while (canAttack && wolfAIMode == WolfAIMode.Combat) {
				agent.SetDestination (target.position);
				yield return null;
			}
			if (wolfAIMode != WolfAIMode.Combat) {
				break;
			}
		}
	}

	private IEnumerator Sleep()
	{
		controller.Sleep ();
		float last = Time.time;
		while (wolfAIMode == WolfAIMode.Sleep) {
			// Checked before the refill, so waking comes a frame after the clamped stamina reaches
			// the maximum; for example, going from 0 to 100 at 1 per second takes about 100
			// seconds.
			if (Mathf.Approximately (stamina, maxStamina)) {
				wolfAIMode = WolfAIMode.Wander;
			}
			float now = Time.time;
			stamina = Mathf.Min(stamina + staminaPerSecond * (now - last), maxStamina);
			last = now;
			yield return null;
		}
		yield return new WaitForSeconds (2.0f * Random.value);
		controller.WakeUp ();
	}

	private IEnumerator Alert()
	{
		agent.SetDestination (target.position);
		yield return WaitTillDestination ();
		if (wolfAIMode == WolfAIMode.Alert) {
			wolfAIMode = WolfAIMode.Wander;
		}
	}

	private IEnumerator Wander()
	{
		float distance = 0.0f;
		while (wolfAIMode == WolfAIMode.Wander) {
			yield return WaitTillDestination ();
			if (wolfAIMode != WolfAIMode.Wander) {
				break;
			}
			// Subtracts the previous leg's path length, read just after its path was computed, and
			// the first pass subtracts zero; for example, 10 stamina after a 12-unit leg gives -2,
			// so the wolf sleeps.
			stamina -= distance;
			if (stamina <= 0.0f) {
				wolfAIMode = WolfAIMode.Sleep;
				break;
			}
			agent.SetDestination(wanderRegion.RandomPointOnNavMesh());
			yield return WaitTillPathCompleted ();
			distance = agent.remainingDistance;
		}
	}

	private IEnumerator WaitTillDestination()
	{
		var current = wolfAIMode;
		while (!AtDestination () && wolfAIMode == current) {
			yield return null;
		}
	}

	private IEnumerator WaitTillPathCompleted()
	{
		while (agent.pathPending) {
			yield return null;
		}
	}

	private IEnumerator AttackCD()
	{
		canAttack = false;
		// StartCoroutine runs this up to its first yield before controller.Attack is called, so
		// the loop waits for the action to begin.
		while (!controller.InAction ()) {
			yield return null;
		}
		canDamage = true;
		while (controller.InAction ()) {
			yield return null;
		}
		canDamage = false;
		yield return new WaitForSeconds (attackCD);
		canAttack = true;
	}

	private IEnumerator WaitToForget(TriggerEventInfo info)
	{
		yield return new WaitForSeconds (memoryCD);
		OnLooseTarget(info);
	}
	#endregion

	/// <summary>
	/// The side passed to Attack is -0.5 here, 0.5 for the right attack and 0 for the center
	/// attack.
	/// </summary>
	public void OnLeftAttack(TriggerEventInfo info)
	{
		if (canAttack && !controller.InAction () && controller.HasTarget ()) {
			StartCoroutine (AttackCD ());
			controller.Attack (-0.5f);
		}
	}

	public void OnRightAttack(TriggerEventInfo info)
	{
		if (canAttack && !controller.InAction () && controller.HasTarget ()) {
			StartCoroutine (AttackCD ());
			controller.Attack (0.5f);
		}
	}

	public void OnCenterAttack(TriggerEventInfo info)
	{
		if (canAttack && !controller.InAction () && controller.HasTarget ()) {
			StartCoroutine (AttackCD ());
			controller.Attack (0.0f);
		}
	}
}
