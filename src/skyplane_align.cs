/*
 * Turns this object once, in Start, to the main camera's rotation with y and w negated; later
 * camera moves are not followed.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class skyplane_align : MonoBehaviour
{
	public skyplane_align() //Constructor
	{
	}
	public virtual void Start()
	{
		transform.rotation = new Quaternion(Camera.main.transform.rotation.x,Camera.main.transform.rotation.y * -1,Camera.main.transform.rotation.z,Camera.main.transform.rotation.w * -1);
	}
	public virtual void Main()
	{
	}
}
