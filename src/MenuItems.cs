/// <summary>
/// Serializable menu items numbered 0 to 6; reordering changes stored numbers.
/// </summary>
[System.Serializable]
public enum MenuItems
{
	main,
	main_out,
	options,
	options_out,
	start_game,
	credits,
	intro,
}
