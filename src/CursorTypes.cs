/// <summary>
/// Six serializable cursor kinds, valued 0 to 5 in declaration order.
/// </summary>
[System.Serializable]
public enum CursorTypes
{
	Passable,
	Impassable,
	RotateRow,
	NoRotateRow,
	RotateCol,
	NoRotateCol,
}
