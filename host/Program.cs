// The host example: does the engine's part for the game's scripts. Loads "Main", runs frames and,
// after each tap given as an argument (or a short default session), a couple of seconds of frames
// and one line of what a player would see. The game's Debug.Log lines are its output.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
	static readonly string[] session = { "slot", "1", "accept", "play", "walk", "15", "trap", "walk", "30", "finish", "play", "walk", "20", "trap", "watchad", "finish" };
	static readonly string[] withValue = { "slot", "walk", "press", "release", "wait" };

	public static int Main(string[] args)
	{
		Scenes.Register();
		SceneManager.LoadScene("Main");
		Engine.Seconds(3);
		Show("start", 0);
		string[] taps = args.Length > 0 ? args : session;
		for (int i = 0; i < taps.Length; i++)
		{
			string tap = taps[i];
			string value = withValue.Contains(tap) && i + 1 < taps.Length ? taps[++i] : null;
			Scenes.Tap(tap, value);
			float top = 0;
			for (int f = 0; f < 120; f++)
			{
				Engine.Frames(1);
				if (The.player)
					top = Math.Max(top, The.player.transform.position.y);
			}
			for (int f = 0; f < 600 && (The.gameLogic.loadingScreen || The.gameLogic.gameOverType == GameOverType.Win || The.gameLogic.mode == GameMode.GameOver && OpenScreens().Length == 0); f++)
				Engine.Frames(1);
			Show(value == null ? tap : tap + " " + value, top);
		}
		return Engine.errors.Count == 0 ? 0 : 1;
	}

	static void Show(string tap, float top)
	{
		MenuScreen[] open = OpenScreens();
		string says = string.Concat(open.Select(s => s.GetComponentInChildren<UnityEngine.UI.Text>()).Where(t => t).Select(t => ", says \"" + t.text + "\""));
		Console.WriteLine("[" + tap + "] mode " + The.gameLogic.mode + ", level " + Var.currentLevel + ", screens [" + string.Join(", ", open.Select(s => s.name)) + "]" + says
			+ ", score " + Var.score + ", hero x " + The.player.transform.position.x.ToString("F1") + (top > 0 ? ", rose to y " + top.ToString("F1") : "")
			+ ", wearing " + string.Join("/", new Object[] { The.player.headSkin, The.player.torsoSkin, The.player.legSkin, The.player.weapon }.Select(o => o.name))
			+ string.Concat(The.gameLogic.enemies.Select(e => ", " + e.name + (e.alive ? "" : " dead") + " at x " + e.transform.position.x.ToString("F1"))));
	}

	static MenuScreen[] OpenScreens()
	{
		return The.gameUI.GetComponentsInChildren<MenuScreen>(true).Where(s => s.open).ToArray();
	}
}
