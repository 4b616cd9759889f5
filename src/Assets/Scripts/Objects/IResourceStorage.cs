// A store that gives out its amount a portion at a time (Building.GetInfoText, Loader, EditorController).
public interface IResourceStorage {
	/// <summary>
	/// What is left in store; ResourceForGet portions come out of it.
	/// </summary>
	int GetAmount();
	void SetAmount(int amount);
	int ResourceForGet();
}
