/// <summary>
/// The four modes a wolf AI can be in, read back through wolfAIMode.
/// </summary>
public enum WolfAIMode
{
	Wander,
	Alert,
	Combat,
	Sleep
}
