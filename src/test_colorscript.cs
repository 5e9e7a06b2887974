using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
/// <summary>
/// Tints the object red through its material instance.
/// </summary>
[Serializable]
public class test_colorscript : MonoBehaviour
{
	public test_colorscript() //Constructor
	{
	}
	public virtual void ChangeColor(Transform target)
	{
		// Returns without changes when target is null or destroyed.
		if (target)
			target.renderer.material.color = Color.red;
	}
	public virtual void Main()
	{
	}
}
