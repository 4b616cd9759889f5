// A resource node: what a worker carries home from it, {trees, foods, crystalls, waters} (Building.GetInfoText).
public interface IResource {
	/// <summary>
	/// The amounts carried home, in the order listed above.
	/// </summary>
	int[] ResourceGet();
}
