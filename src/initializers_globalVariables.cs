/*
 * Holds a static integer that Awake overwrites when the component wakes.
 */
using System;
using UnityEngine;

[Serializable]
public class initializers_globalVariables : MonoBehaviour
{
	public static int STATE = 1234;

	public initializers_globalVariables()
	{
	}

	public void Awake()
	{
		STATE = 1337;
	}

	public void Main()
	{
	}
}
