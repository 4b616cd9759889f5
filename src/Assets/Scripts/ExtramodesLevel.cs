// Game modes (LevelController.Mode): 1 without a timer, 2 the standard timer and scores, 3 the hard one.
public static class ExtramodesLevel {
	public const int Normal = 2;
}
