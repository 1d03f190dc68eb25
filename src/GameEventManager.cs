/// <summary>
/// Game-wide state: the level chosen in the menu, and the run's events that the game scene's
/// objects subscribe to.
/// </summary>
public static class GameEventManager {
	public delegate void GameEvent();
	public static GameEvent GameStart, GameOver;
	public static string level;

	/// <summary>
	/// Drops every handler, so objects of a finished run get no more calls. level stays as chosen.
	/// </summary>
	public static void Nullify () {
		GameStart = null;
		GameOver = null;
	}
}
