/// <summary>
/// After Aerin picks it up, shows windowItem at seed.
/// </summary>
[System.Serializable]
public class ItemSeed : ItemPickup
{
	public override void Picked()
	{
		windowItem.instance.Show("seed");
	}
}
