// Game modes (LevelController.Mode): 0 none chosen yet (a new game: its first Play asks), 1 without a timer, 2 the standard timer and scores, 3 the hard one.
public static class ExtramodesLevel {
	public const int Normal = 0;
}
