// Stand-in for tk2dSpriteCollectionSize (2D Toolkit): how texture pixels map to world units.
public class tk2dSpriteCollectionSize
{
	internal float pixelsPerMeter = 1;

	// a tk2dCamera shows one texture pixel per unit
	public static tk2dSpriteCollectionSize ForTk2dCamera()
	{
		return new tk2dSpriteCollectionSize();
	}
}
