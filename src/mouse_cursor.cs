/*
 * Shows row and column markers by sliding four prefab instances: a row marker is placed by setting
 * its x to the row index, a column marker by setting its z, and hiding parks it at 1000 on that
 * axis. Start must run before SetCursor so the instances exist. SetCursor remembers the last type
 * and position and redraws only when either differs. ShowAllArrows and HideAllArrows add and
 * remove an extra pair so that two rows and two columns show at once.
 */
using System;
using Boo.Lang;
using UnityEngine;


[System.Serializable]
public class mouse_cursor : MonoBehaviour
{
	private Vector3 lastPosition;

	public GameObject rowArrowPrefab;
	public GameObject rowIllegalPrefab;
	public GameObject columnArrowPrefab;
	public GameObject columnIllegalPrefab;

	Transform columnArrow;
	Transform columnIllegal;
	Transform rowArrow;
	Transform rowIllegal;
	
	private CursorTypes old_cursor;
	/// <summary>
	/// Starting at -1 means the first SetCursor with pos 0 or above counts as a change, even if the
	/// type equals the default old_cursor.
	/// </summary>
	private int old_pos = -1;
	private bool cursor_changed = false;

	void Start ()
	{
		InitArrows();
		float aspect = ((float)Screen.width)/Screen.height;
		this.lastPosition = Input.mousePosition;
	}
	
	public bool CursorChanged()
        {
		return cursor_changed;
	}
	
	public void SetCursor(CursorTypes cursor) 
	{
		this.SetCursor(cursor, 0);
	}
	
	public bool SetCursor(CursorTypes cursor, int pos) 
	{
		// For example, RotateRow at 2 after RotateRow at 3 redraws, while RotateRow at 3 repeated
		// returns false and moves nothing.
		cursor_changed = (!System.Enum.Equals(old_cursor, cursor) || old_pos != pos);
		old_cursor = cursor;
		old_pos = pos;
		if(!cursor_changed) return false;


		switch(cursor) 
		{
			case CursorTypes.Passable:
			{
				HideRowShape(rowArrow);
				HideColumnShape(columnArrow);
				HideRowShape(rowIllegal);
				HideColumnShape(columnIllegal);
			}

			break;
		
			case CursorTypes.Impassable:
			{
				HideRowShape(rowArrow);
				HideColumnShape(columnArrow);
				HideRowShape(rowIllegal);
				HideColumnShape(columnIllegal);
			}
			
			break;
			
			case CursorTypes.RotateRow:
			{
				ShowRowShape(rowArrow, pos);
				HideColumnShape(columnArrow);
				HideRowShape(rowIllegal);
				HideColumnShape(columnIllegal);
			}
			
			break;
			
			
			case CursorTypes.NoRotateRow:
			{
				HideRowShape(rowArrow);
				HideColumnShape(columnArrow);
				HideColumnShape(columnIllegal);
				ShowRowShape(rowIllegal, pos);
			}
			
			break;
			
			case CursorTypes.RotateCol:
			{
				HideRowShape(rowArrow);
				HideRowShape(rowIllegal);
				HideColumnShape(columnIllegal);
				ShowColumnShape(columnArrow, pos);
			}
			
			break;
			
			case CursorTypes.NoRotateCol:
			{
				HideRowShape(rowArrow);
				HideColumnShape(columnArrow);
				HideRowShape(rowIllegal);
				ShowColumnShape(columnIllegal, pos);
			}
			
			break;
			
			
		}
		
		return cursor_changed;
		
	}
	
	private 
	
	void InitArrows()
	{
		//get the arrow and shape transforms from prefabs
		rowArrow = ((GameObject)Instantiate(rowArrowPrefab)).transform;
		rowIllegal = ((GameObject)Instantiate(rowIllegalPrefab)).transform;
		columnArrow = ((GameObject)Instantiate(columnArrowPrefab)).transform;
		columnIllegal = ((GameObject)Instantiate(columnIllegalPrefab)).transform;
		
		
		//Initially, no arrows are shown
		HideRowShape(rowArrow);
		HideColumnShape(columnArrow);
		HideRowShape(rowIllegal);
		HideColumnShape(columnIllegal);
			
	}
	
	private void HideRowShape(Transform shape) {
		if(shape) {
			// Parks the shape at x = 1000 and keeps its y and z, so ShowRowShape can bring it back
			// by setting x alone.
			int x = 1000;
			Vector3 v = shape.position;
			
			v.x = x;
			
			shape.position = v;
		}
	}
	
	private void ShowRowShape(Transform shape, int pos) {
		
		// A pos of -1 or below leaves the shape where it is, so a hidden marker stays hidden.
		if(shape && pos > -1) {
			int x = pos;
			Vector3 v = shape.position;
			
			v.x = x;
			
			shape.position = v;
		}
	}
	
	
	private void HideColumnShape(Transform shape) {
		if(shape) {
			int x = 1000;
			Vector3 v = shape.position;
			
			v.z = x;
			
			shape.position = v;
		}
	}
	
	private void ShowColumnShape(Transform shape, int pos) {
		
		if(shape && pos > -1) {
			int x = pos;
			Vector3 v = shape.position;
			
			v.z = x;
			
			shape.position = v;
		}
	}
	
	public Transform tmpColArrow = null;
	public Transform tmpRowArrow = null;
	
	public void ShowAllArrows()
	{
		// tmpColArrow serves as the flag that the extra pair exists, so repeated calls create
		// nothing more; the permanent arrows take index 1 and the extra ones index 2.
		if(!tmpColArrow) {
			//get the arrow and shape transforms from prefabs
			tmpColArrow = ((GameObject)Instantiate(columnArrowPrefab)).transform;
			tmpRowArrow = ((GameObject)Instantiate(rowArrowPrefab)).transform;
			
			ShowColumnShape(tmpColArrow, 2);
			ShowColumnShape(columnArrow, 1);
			ShowRowShape(rowArrow, 1);
			ShowRowShape(tmpRowArrow, 2);
		}
		
	}
	
	public void HideAllArrows()
	{
		// Only the permanent arrow pair is parked here, and old_cursor and old_pos are not reset,
		// so a following SetCursor with the same values does not redraw.
		if(tmpColArrow) {
			HideColumnShape(columnArrow);
			HideRowShape(rowArrow);
			
			Destroy(tmpColArrow.gameObject);
			if(tmpRowArrow) Destroy(tmpRowArrow.gameObject);
			
			tmpColArrow = null;
			tmpRowArrow = null;
		}
	}
	
	public void Main(){
	}
}
