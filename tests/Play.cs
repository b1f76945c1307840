using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Unity's statics make the engine one per process.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// A clean engine with the example host's scene, the house-ad server stand-in on loopback, and the log.
/// </summary>
static class Play
{
	public static List<string> log = new List<string> ();

	static Play ()
	{
		Environment.SetEnvironmentVariable ("http_proxy", "http://127.0.0.1:" + HouseAdServer.Start (0));
	}

	/// <summary>A clean start, or a new run of the game that keeps the saved PlayerPrefs.</summary>
	public static void Reset (bool keepSavedPrefs = false)
	{
		Engine.Reset (keepSavedPrefs, typeof (ZallalinSDK).Assembly);
		HouseAdServer.adReply = null;
		log.Clear ();
		Application.logMessageReceived += (message, stackTrace, type) => log.Add (message);
	}

	public static void Load (string level = "cover")
	{
		Engine.sceneBuilder = Program.BuildScene;
		Application.LoadLevel (level);
		Engine.RunFrames (0.1f);
	}

	public static void Start ()
	{
		Reset ();
		Load ();
	}

	public static T Get<T> (string objectName)
	{
		return GameObject.FindObjectsOfType<GameObject> ().First (g => g.name == objectName).GetComponent<T> ();
	}

	public static int Count (string logStart)
	{
		return log.Count (line => line.StartsWith (logStart));
	}
}
