// A building that generates a resource while repaired (Building.GetInfoText).
public interface IResourceGenerator {
	/// <summary>
	/// How much it gives on each collection while it is repaired.
	/// </summary>
	int ResourceForGet();
}
