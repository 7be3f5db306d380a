using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LabCave;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh install: no saved data, and the engine's, the SDK's and the
/// scripts' static state as at launch.
/// </summary>
public abstract class GameTest
{
	protected const string Store = "com.car.speed.racing.csr.";

	static Dictionary<FieldInfo, object> initial;

	protected GameTest()
	{
		if (File.Exists(PlayerPrefs.FilePath))
			File.Delete(PlayerPrefs.FilePath);
		resetStatics();
	}

	protected static GUIController Gui
	{
		get { return GUIController.instance; }
	}

	/// <summary>
	/// Builds the scene the start builds and runs its first frame. A high score makes a player
	/// past the tutorial.
	/// </summary>
	protected static void Launch(int highScore = 0)
	{
		if (highScore > 0)
			GameData.SaveHighScore(highScore);

		GameScene.Build();
		Engine.Step();
	}

	/// <summary>
	/// Quits and launches again: saved data stays, everything else starts anew.
	/// </summary>
	protected static void Relaunch()
	{
		Engine.Quit();
		resetStatics(typeof(PlayerPrefs));
		Launch();
	}

	protected static void Complete(string productId, string error = "")
	{
		Bridge.OnTransactionComplete("", Store + productId, error, error == "");
	}

	protected static void Buy(string productId)
	{
		Bridge.purchased.Add(Store + productId);
		Complete(productId);
	}

	/// <summary>
	/// Gives the static fields of the engine, the SDK and the scripts their values at launch, with
	/// empty collections.
	/// </summary>
	static void resetStatics(params Type[] keep)
	{
		if (initial == null)
			initial = typeof(Engine).Assembly.GetTypes().Concat(typeof(AppEventHandler).Assembly.GetTypes())
				.Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly)
				.ToDictionary(f => f, f => f.GetValue(null));

		foreach (KeyValuePair<FieldInfo, object> field in initial.Where(f => !keep.Contains(f.Key.DeclaringType)))
			field.Key.SetValue(null, field.Value is ICollection ? Activator.CreateInstance(field.Key.FieldType) : field.Value);
	}
}
