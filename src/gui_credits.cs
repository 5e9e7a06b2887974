/*
 * Scrolls a credits text up the screen and then returns to scene 0. Start copies the text prefab,
 * fills the copy with the credits asset and finds the events_game component under the main camera.
 * If the settings flag is on, Start also plays the credits theme. Update moves the text each
 * frame, and OnGUI watches for a click. Either one ends the credits by calling ResetLevels on that
 * component by name and loading scene 0.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class gui_credits : MonoBehaviour
{
	public TextAsset creditsFile;

	public GameObject creditsGuiTextPrefab;

	public float textSpeed;

	private GameObject creditsGuiText;

	private object gameEvents;

	public GUIStyle mainmenu;

	public gui_credits()
	{
		textSpeed = 0.1f;
	}

	public virtual void Start()
	{
		// The prefab's text material is tinted white before the copy is made.
		creditsGuiTextPrefab.guiText.material.color = Color.white;
		// GUIText positions are in viewport units, so the copy starts a quarter of the way across,
		// at the bottom edge.
		creditsGuiText = (GameObject)UnityEngine.Object.Instantiate(creditsGuiTextPrefab, new Vector3(0.25f, 0f, 0f), Quaternion.identity);
		creditsGuiText.guiText.text = creditsFile.text;
		GameObject mainCamera = GameObject.Find("Main Camera");
		// gameEvents is typed as object, so ResetLevels is later called through runtime lookup by
		// name.
		gameEvents = mainCamera.gameObject.GetComponentInChildren(typeof(events_game));
		GameObject settingsObject = GameObject.Find("Settings");
		GameObject soundsObject = GameObject.Find("audio_PersistentSounds");
		// The theme plays only when both objects exist, so otherwise the credits run silent.
		if (settingsObject && soundsObject)
		{
			gui_store settings = (gui_store)settingsObject.GetComponent(typeof(gui_store));
			audio_PersistentSounds sounds = (audio_PersistentSounds)soundsObject.GetComponent(typeof(audio_PersistentSounds));
			if (settings.play_credits_theme)
			{
				sounds.PlayCreditsTheme();
			}
		}
	}

	public virtual void Update()
	{
		// The speed is doubled per second: with the default 0.1 the text rises 0.2 viewport units
		// a second and passes 8 after about 40 seconds.
		float y = textSpeed * 2f * Time.deltaTime + creditsGuiText.transform.position.y;
		Vector3 position = creditsGuiText.transform.position;
		position.y = y;
		creditsGuiText.transform.position = position;
		if (creditsGuiText.transform.position.y > 8f)
		{
			UnityRuntimeServices.Invoke(gameEvents, "ResetLevels", new object[0], typeof(MonoBehaviour));
			Application.LoadLevel(0);
		}
	}

	public virtual void OnGUI()
	{
		// A click ends the credits early, in the same way as the end of the scroll in Update.
		if (Input.GetMouseButtonDown(0))
		{
			UnityRuntimeServices.Invoke(gameEvents, "ResetLevels", new object[0], typeof(MonoBehaviour));
			Application.LoadLevel(0);
		}
	}

	public virtual void Main()
	{
	}
}
