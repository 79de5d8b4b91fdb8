/// <summary>
/// Game modes, how a run ended, and which reward an ad gives.
/// </summary>
public enum GameMode
{
	None,
	MainMenu,
	Gameplay,
	GameOver
}

public enum GameOverType
{
	None,
	Death,
	Win
}

public enum adType
{
	revive,
	getGems
}
