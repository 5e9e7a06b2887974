using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using Boo.Lang;
using UnityEngine;


[System.Serializable]
public class localization_reader : MonoBehaviour
{
	public TextAsset LanguageFile;
	private UnityScript.Lang.Array languageNames;
	
					
	private Hash languages = new Hash();
	
	private	object currentLanguage = null; //will be set to some Hashtable in Awake();
	private	String currentLanguageName = String.Empty; //will be set to some name in Awake
	
	void Awake ()
	{
		//find the language file to use
		TextAsset _languageFile = (LanguageFile ? LanguageFile : (TextAsset)Resources.Load ("localization"));
		
		//create an XML Document from it
		XmlDocument xmlDoc = new XmlDocument();	
		// With no resolver set, any external DTD or entity reference in the file is not fetched
		// while loading.
		xmlDoc.XmlResolver = null;
		
		languageNames = new UnityScript.Lang.Array();
		
		xmlDoc.LoadXml (_languageFile.text);
		
		//get a "list" of all langugaes in the localization file
		foreach (XmlNode node in xmlDoc.SelectNodes("//language"))
		{
			// Each language element must carry a name attribute; a missing one throws here and
			// stops loading for all later languages.
			string langName = node.Attributes["name"].Value;
			
			Hash localization = new Hash(); //this stores all the localized assets of one language
			
			//get the icons and adding them to the hash
			Hash icons = new Hash();

			
			
			//and the speech bubbles
			UnityScript.Lang.Array speechbubbles = new UnityScript.Lang.Array();
			

			
			
			foreach (XmlNode bubble in node.SelectNodes(".//bubble"))
			{
				string bubblePath = bubble.Attributes["path"].Value;
				
				speechbubbles.Add(bubblePath);
			}
			
			
			
			//the paths to textures for cubes;
			UnityScript.Lang.Array cubes = new UnityScript.Lang.Array();
			
			
			// Icon names are lower-cased as they are stored, so GetIcon must lower-case its key
			// the same way or lookups return null.
			foreach(XmlNode icon in node.SelectNodes(".//icon"))
			{
				String iconName = icon.Attributes["name"].Value;
				String iconPath = icon.Attributes["path"].Value;
				
				//all icon names are lower-case
				//trimming does not seem to work
				icons[iconName.ToLower()] = iconPath;
			}
			
			foreach (XmlNode cube in node.SelectNodes(".//cube"))
			{
				Hash texturePaths = new Hash();
			
				// A cube element missing any of the three state attributes throws here.
				String cubeStateActive = cube.Attributes["active"].Value;
				String cubeStateInactive = cube.Attributes["inactive"].Value;
				String cubeStateHover = cube.Attributes["hover"].Value;
				
				texturePaths["active"] = cubeStateActive;
				texturePaths["inactive"] = cubeStateInactive;
				texturePaths["hover"] = cubeStateHover;
			
				cubes.Add(texturePaths);
			}
			
			// Every language needs a flag element; without one flagNode is null and the next lines
			// throw.
			XmlNode flagNode = node.SelectSingleNode(".//flag");
			
			Hash flagTextures = new Hash();
			
			flagTextures["normal"] = flagNode.Attributes["normal"].Value;
			flagTextures["hover"] = flagNode.Attributes["hover"].Value;
			flagTextures["active"] = flagNode.Attributes["active"].Value;
			
			localization["flag"] = flagTextures;
			
			//ICONS
			localization["icons"] = icons;
			
			//SPEECH BUBBLES
			localization["speechbubbles"] = speechbubbles;
			
			//NAME
			localization["name"] = langName;
			
			localization["cubes"] = cubes;
			
			// Hash.Add throws on a duplicate language name, so each name may appear only once in
			// the file.
			languages.Add(langName, localization);
			
			languageNames.Add(langName);
			
			//in case it's not set yet, let the current language be the first language in xml file
			if (currentLanguage == null)
			{
				currentLanguage = localization;
				currentLanguageName = langName;
			}
			
		}
	}
	
	public UnityScript.Lang.Array GetLanguageNames()
	{
		return languageNames;
	}
	
	
	public Hashtable GetFlags()
	{	
		Hash flags = new Hash();
		foreach (DictionaryEntry entry in languages)
		{
			flags[entry.Key] = ((Hashtable)entry.Value)["flag"];
		}
		return flags;
	}
	
	/// <summary>
	/// An unknown name leaves currentLanguage null, and the getters below then throw on the cast.
	/// </summary>
	public void SetLanguage (object languageName)
	{
		currentLanguage = languages[languageName];
		currentLanguageName = (String)languageName;
	}
	
	public String GetCurrentLanguageName()
	{
		return currentLanguageName;
	}
	
	[DuckTyped]
	public object GetCube(int index)
	{
		// Index is a position in the cube list in file order; an index past its end is not checked
		// here.
		return ((UnityScript.Lang.Array)((Hashtable)currentLanguage)["cubes"])[index];
	}
	
	[DuckTyped]
	public object GetIcon(String key)
	{
		//we assume that there is an icon for every command
		//we also assume that commands will only be used when starts up
		object localizedIcons = ((Hashtable)currentLanguage)["icons"];

		key = key.ToLower();//trimming doesn't work, add the "\n" manually
		

		// A key with no matching icon gives null rather than an exception.
		object path = ((Hashtable)localizedIcons)[key];

		return path;

	}
	
	public UnityScript.Lang.Array GetBubbles()
	{
		return ((Hashtable)currentLanguage)["speechbubbles"] as UnityScript.Lang.Array;
	}
	
	// Update is called once per frame
	void Update ()
        {
	}

	public void Main(){
	}
}
