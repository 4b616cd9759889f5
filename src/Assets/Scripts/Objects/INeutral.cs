// A neutral object that Aerin (or another unit) upgrades for a price (Building.GetInfoText).
public interface INeutral {
	/// <summary>
	/// The upgrade price that Aerin or another unit pays for this object.
	/// </summary>
	int[] NeedToUpgrade();
}
