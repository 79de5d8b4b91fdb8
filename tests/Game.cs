// The tests' one scene helper: a fresh start of the game as the host starts it, and the host's taps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	const BindingFlags Statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
	static readonly Dictionary<FieldInfo, object> fresh = typeof(Var).GetFields(Statics).ToDictionary(f => f, f => f.GetValue(null));
	public static StringWriter log;
	public static GameLogic Logic { get { return The.gameLogic; } }
	public static float HeroX { get { return The.player.transform.position.x; } }

	// A new process with a saved game at this level: every static back to its start, then "Main" loads.
	public static void Start(int level = 1, bool heroChosen = true, Action saved = null)
	{
		Engine.Reset();
		Console.SetOut(log = new StringWriter());
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("currentLevel", level);
		PlayerPrefs.SetInt("heroChosen", heroChosen ? 1 : 0);
		saved?.Invoke();
		NewProcess();
		SceneManager.LoadScene("Main");
		Run(4);
	}

	public static void NewProcess()
	{
		foreach (var field in fresh)
			field.Key.SetValue(null, field.Value is IList list ? Activator.CreateInstance(field.Key.FieldType, list) : field.Value);
		typeof(Purchaser).GetField("m_StoreController", Statics).SetValue(null, null);
		GameLogic.patternsLoaded = false;
		GameLogic.sprintPieces.Clear();
		PlayGamesPlatform.nextSignIn = SignInStatus.Success;
		Scenes.Register();
	}

	public static void Run(float seconds)
	{
		Engine.Seconds(seconds);
		Assert.Empty(Engine.errors);
	}

	public static void Tap(string tap, string value = null)
	{
		Scenes.Tap(tap, value);
		Run(2);
	}

	public static bool Open(string screen) { return MenuScreen.GetByName(screen).open; }

	// Plays on from the start of the level and dies on the spikes nearest to x.
	public static void DieNear(float x)
	{
		Tap("play");
		Tap("walk", x.ToString());
		Tap("trap");
	}
}
