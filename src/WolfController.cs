/*
 * Wraps the Animator, Motor and NavMeshAgent behind the calls the wolf AI scripts use. Animator
 * parameter names are set as strings and hashed once in Awake. Eat, sleep and howl state live in
 * animator bools that the Is queries read back, and the in-action bool gates eating, sleeping,
 * howling, attacks, turns and jumps. Movement calls pass straight to Motor.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Motor))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(NavMeshAgent))]
public class WolfController : MonoBehaviour
{
	private Animator animator;
	private Motor motor;
	private NavMeshAgent agent;

	// attack
	private Transform target;

	/// <summary>
	/// Each string names an animator parameter, and only its hashed id is used by the calls, so the
	/// name here must match the one in the Animator.
	/// </summary>
	public string mecanimInAction;
	private int mecanimInActionId;
	public string mecanimVariation;
	private int mecanimVariationId;
	public string mecanimEat;
	private int mecanimEatId;
	public string mecanimSleep;
	private int mecanimSleepId;
	public string mecanimHowl;
	private int mecanimHowlId;
	public string mecanimHasTarget;
	private int mecanimHasTargetId;
	public string mecanimTargetSide;
	private int mecanimTargetSideId;
	public string mecanimAttack;
	private int mecanimAttackId;

	public string mecanimJumpForward;
	private int mecanimJumpForwardId;

	public string mecanimTurnAround;
	private int mecanimTurnAroundId;

	private void InitializeMecanim()
	{
		animator = GetComponent<Animator> ();
		mecanimInActionId = Animator.StringToHash (mecanimInAction);
		mecanimVariationId = Animator.StringToHash (mecanimVariation);
		mecanimEatId = Animator.StringToHash (mecanimEat);
		mecanimSleepId = Animator.StringToHash (mecanimSleep);
		mecanimHowlId = Animator.StringToHash (mecanimHowl);
		mecanimHasTargetId = Animator.StringToHash (mecanimHasTarget);
		mecanimTargetSideId = Animator.StringToHash (mecanimTargetSide);
		mecanimAttackId = Animator.StringToHash (mecanimAttack);
		mecanimTurnAroundId = Animator.StringToHash (mecanimTurnAround);
		mecanimJumpForwardId = Animator.StringToHash (mecanimJumpForward);
	}

	private void Awake()
	{
		agent = GetComponent<NavMeshAgent> ();
		motor = GetComponent<Motor> ();
		InitializeMecanim();
	}

	public bool InAction()
	{
		// This class only reads this bool and never sets it, so its value comes from the animator
		// itself.
		return animator.GetBool (mecanimInActionId);
	}

	#region target
	public bool HasTarget()
	{
		return (target != null);
	}

	public void LockOnTarget(Transform target)
	{
		this.target = target;
		// HasTarget checks the stored transform, not this animator bool.
		animator.SetBool (mecanimHasTargetId, true);
	}

	public void LooseTarget()
	{
		target = null;
		animator.SetBool (mecanimHasTargetId, false);
	}
	#endregion

	#region sleep eat
	public void BeginEat()
	{
		// Begin calls are ignored during an action, while the matching end calls always clear the
		// bool.
		if (!InAction ()) {
			animator.SetBool (mecanimEatId, true);
		}
	}

	public void EndEat()
	{
		animator.SetBool (mecanimEatId, false);
	}

	public bool IsEating()
	{
		return animator.GetBool (mecanimEatId);
	}

	public void Sleep()
	{
		if (!InAction()) {
			animator.SetBool (mecanimSleepId, true);
		}
	}

	public void WakeUp()
	{
		animator.SetBool (mecanimSleepId, false);
	}

	public bool IsSleeping()
	{
		return animator.GetBool (mecanimSleepId);
	}

	public void BeginHowl()
	{
		if (!InAction())
		{
			animator.SetBool(mecanimHowlId, true);
		}
	}

	public void EndHowl()
	{
		animator.SetBool(mecanimHowlId, false);
	}

	public bool IsHowling()
	{
		return animator.GetBool(mecanimHowlId);
	}
	#endregion

	public void Attack(float side)
	{
		if (!InAction () && HasTarget()) {
			// Random.Range with ints excludes its upper bound, so attacks pick variation 0, 1 or 2
			// and turns pick 0 or 1.
			int variation = Random.Range (0, 3);
			animator.SetInteger (mecanimVariationId, variation);
			animator.SetFloat(mecanimTargetSideId, side);
			animator.SetTrigger(mecanimAttackId);
		}
	}

	public void QuickTurnAround()
	{
		if (!InAction()) {
			int variation = Random.Range (0, 2);
			animator.SetInteger (mecanimVariationId, variation);
			animator.SetTrigger(mecanimTurnAroundId);
		}
	}

	public void JumpForward()
	{
		if (!InAction()) {
			// Also sets the agent's destination one unit ahead of the wolf along its facing.
			agent.SetDestination (transform.position + transform.forward);
			animator.SetTrigger (mecanimJumpForwardId);
		}
	}

	public void MoveAndTurn(float speed, float angle)
	{
		motor.MoveAndTurn (speed, angle);
	}

	public void Move(float speed)
	{
		motor.Move (speed);
	}

	public void Turn(float angle)
	{
		motor.Turn (angle);
	}
}
