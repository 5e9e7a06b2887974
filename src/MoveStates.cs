/// <summary>
/// Serializable movement stages, implicitly valued 0 to 6 in declaration order.
/// </summary>
[System.Serializable]
public enum MoveStates
{
	notBegun,
	toCubeMid,
	toOutOfCube,
	toScoreboard,
	finished,
	moving,
	turnOffParticles,
}
