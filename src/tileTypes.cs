/// <summary>
/// Four serializable tile kinds valued 0 to 3; reordering shifts saved values.
/// </summary>
[System.Serializable]
public enum tileTypes
{
	Passable,
	Impassable,
	Enemy,
	Karma,
}
