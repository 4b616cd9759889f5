// Stand-in for the tk2dRuntime.TileMap namespace (2D Toolkit tile maps): windowCrystall.cs imports it and uses none
// of its types.
namespace tk2dRuntime.TileMap
{
	static class BuilderUtil
	{
	}
}
