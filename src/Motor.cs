using UnityEngine;

/// <summary>
/// Moves its own transform; called once a frame, so speeds are per second and angles degrees per second.
/// </summary>
public class Motor : MonoBehaviour
{
	public void Move(float speed)
	{
		transform.position += transform.forward * speed * Time.deltaTime;
	}

	public void Turn(float angle)
	{
		transform.Rotate (0, angle * Time.deltaTime, 0);
	}

	public void MoveAndTurn(float speed, float angle)
	{
		Move (speed);
		Turn (angle);
	}
}
