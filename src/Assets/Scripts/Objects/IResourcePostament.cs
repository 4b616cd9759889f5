// A pedestal whose resource grows back (Building.TryReach, GetTextRenewable, Loader, EditorController).
public interface IResourcePostament {
	/// <summary>
	/// False while the resource is still growing back and there is nothing to take.
	/// </summary>
	bool ResourceAvailable();
	int GetResourceType();
	void SetResourceType(int type);
	int ResourceForGet();
}
