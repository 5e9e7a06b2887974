/*
 * Keeps level progress and an undo history of moves in static fields, so every instance shares
 * them and they last across scene loads.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class events_game : MonoBehaviour
{
	private static int currentLevel = 1;
	
	private static UnityScript.Lang.Array turns;
	
	public void Awake()
	{
		// Every Awake replaces the history, so earlier turns are lost.
		turns = new UnityScript.Lang.Array();
	}
	
	public void ResetLevels()
	{
		currentLevel = 1;
	}
	
	public void WinLevel()
	{
		// Loads the next scene by build index and then advances; from level 1 it loads scene 2 and
		// currentLevel becomes 2.
		Application.LoadLevel(currentLevel + 1);
		currentLevel = currentLevel + 1;
	}

	public void LoseLevel()
	{
		Application.LoadLevel(currentLevel);
	}
	
	public void AddCharacterMove(int x, int y)
	{
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		// A turn fills either the side or the coordinates and nulls the rest, so readers can tell
		// the kinds apart.
		hash["side"] = null;
		hash["characterX"] = x;
		hash["characterY"] = y;
		turns.Add(hash);
	}
	
	public void AddSideTurn(int sideTurned)
	{
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		hash["side"] = sideTurned;
		hash["characterX"] = null;
		hash["characterY"] = null;
		turns.Add(hash);
	}
	
	public void PrintTurns()
	{
	}
	
	public Boo.Lang.Hash GetAndRemoveLastTurn()
	{
		// Pops the newest turn; at least one turn must be recorded.
		object lastTurn = turns[turns.length - 1];
		turns.RemoveAt(turns.length - 1);
		return (Boo.Lang.Hash) RuntimeServices.Coerce(lastTurn, typeof(Boo.Lang.Hash));
	}
	
	public void Main()
	{
	}
}
