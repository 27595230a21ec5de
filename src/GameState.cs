/// <summary>
/// States of the game loop run by GameManager; Unloaded is the state before any setup.
/// </summary>
public enum GameState
{
	Unloaded,
	Setup,
	LevelStart,
	Play,
	PlayerDeath,
	Reprieve,
	GameEnd,
	GameOver,
	BeatGame,
	Credits,
	Attract,
	Challenge,
	ChallengeSetup,
	Paused,
	Resuming,
	Tutorial
}
