/*
 * Serializable UnityEvent that passes a TriggerEventInfo to every listener added with AddListener.
 */
using UnityEngine.Events;

[System.Serializable]
public class TriggerEvent : UnityEvent<TriggerEventInfo>
{
}
