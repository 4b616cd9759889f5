// An object that blocks the way until it is removed for a price (Building.TryReach, GetTextBlocker).
public interface IBlocker {
	/// <summary>
	/// The price of removing this blocker; the way stays shut until it is paid.
	/// </summary>
	int[] NeedToRemove();
}
