/*
 * Shows frames per second in an on-screen label, averaged over windows of at least updateInterval
 * seconds of real time, which Time.timeScale does not affect.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class performance_FPSCounter : MonoBehaviour
{
	public	float	updateInterval;
	private	double	lastInterval;
	private	int	frames;
	private	float	fps;
	public performance_FPSCounter() //Constructor
	{
		updateInterval = 0.5f;
		frames = 0;
	}
	public virtual void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	public virtual void OnGUI()
	{
		GUILayout.Label(RuntimeServices.op_Addition("", fps.ToString("f2")));
	}
	public virtual void Update()
	{
		frames = checked(frames + 1);
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval)
		{
			// For example, 31 frames over 0.52 s gives about 59.6; fps stays 0 until the first
			// window closes.
			fps = (float)(frames / (timeNow - lastInterval));
			frames = 0;
			lastInterval = timeNow;
		}
	}
	public virtual void Main()
	{
	}
}
