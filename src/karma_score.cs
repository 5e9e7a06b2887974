/*
 * Builds a row of karma slots in the bottom-right corner of the screen, one slot per point needed
 * to win the level as reported by tiles_karmekubes on the Main Camera. AddKarma then fills the
 * slots left to right.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class karma_score : MonoBehaviour
{
	public GameObject karmaPrefab;

	public GameObject karmaEmptyPrefab;

	public float indentFromRight;

	public float indentFromBottom;

	private int maxKarma;

	private float distance_between;

	private float active_alpha;

	private GameObject[] karmaList;

	/// <summary>
	/// Count of filled slots, which is also the next slot AddKarma fills.
	/// </summary>
	private int index;

	private tiles_karmekubes explosion_script;

	private Vector3 karma_position;

	public karma_score()
	{
		karmaPrefab = null;
		karmaEmptyPrefab = null;
		indentFromRight = 20f;
		indentFromBottom = 10f;
		distance_between = 0.25f;
		active_alpha = 0.3f;
		index = 0;
		explosion_script = null;
	}

	public void Start()
	{
		GameObject mainCamera = GameObject.Find("Main Camera");
		explosion_script = (tiles_karmekubes)mainCamera.transform.GetComponent(typeof(tiles_karmekubes));
		maxKarma = explosion_script.GetAmountOfKarmaToWinLevel();
		transform.rotation = Camera.main.transform.rotation;
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
		// Keeps the object's current depth from the camera but moves it to indentFromRight pixels
		// in from the right edge and indentFromBottom pixels up.
		screenPoint = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth - indentFromRight, indentFromBottom, screenPoint.z));
		transform.position = screenPoint;
		// Start x is -(maxKarma/2)*d - 3d; with maxKarma 4 and d 0.25 that is -1.25, giving slots
		// at -1.25, -1.0, -0.75 and -0.5.
		karma_position = new Vector3(maxKarma / 2f * -1f * distance_between - 3f * distance_between, 0f, 0f);
		karmaList = new GameObject[maxKarma];
		for (int i = 0; i < maxKarma; i = checked(i + 1))
		{
			GameObject emptySlot = (GameObject)UnityEngine.Object.Instantiate(karmaEmptyPrefab);
			emptySlot.transform.parent = transform;
			emptySlot.transform.localPosition = karma_position;
			emptySlot.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			karma_position.x = karma_position.x + distance_between;
			karmaList[RuntimeServices.NormalizeArrayIndex(karmaList, i)] = emptySlot;
		}
	}

	/// <summary>
	/// Returns whatever occupies the slot now, empty or filled.
	/// </summary>
	public GameObject GetKarma(int index)
	{
		return karmaList[RuntimeServices.NormalizeArrayIndex(karmaList, index)];
	}

	/// <summary>
	/// Calls after every slot is full do nothing. Otherwise the next empty slot gets an explosion
	/// and is replaced by a filled prefab in the same local position and rotation.
	/// </summary>
	public void AddKarma()
	{
		if (index < karmaList.Length)
		{
			GameObject emptySlot = karmaList[RuntimeServices.NormalizeArrayIndex(karmaList, index)];
			explosion_script.DoExplosionInKarmaScore(emptySlot.transform, true);
			GameObject filledSlot = (GameObject)UnityEngine.Object.Instantiate(karmaPrefab);
			filledSlot.transform.parent = transform;
			filledSlot.transform.localEulerAngles = emptySlot.transform.localEulerAngles;
			filledSlot.transform.localPosition = emptySlot.transform.localPosition;
			karmaList[RuntimeServices.NormalizeArrayIndex(karmaList, index)] = filledSlot;
			UnityEngine.Object.Destroy(emptySlot);
			index = checked(index + 1);
		}
	}

	public void Main()
	{
	}
}
