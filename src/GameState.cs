/// <summary>
/// Twenty serializable game states, implicitly numbered 0 to 19; inserting or reordering members
/// shifts every later stored value.
/// </summary>
[System.Serializable]
public enum GameState
{
	rotating,
	intro,
	after_restart,
	wait,
	start_moving,
	moving,
	ai,
	ai_moving,
	input,
	ending,
	waitForSoldierAnimations,
	pre_speech,
	speech,
	speech_gate,
	restart,
	winning,
	startup,
	outro,
	credits,
	pre_speech_restart,
}
