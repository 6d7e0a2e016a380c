using UnityEngine;

/// <summary>
/// What a trigger passes on to its handlers.
/// </summary>
public class TriggerEventInfo
{
	public Transform target;
}
