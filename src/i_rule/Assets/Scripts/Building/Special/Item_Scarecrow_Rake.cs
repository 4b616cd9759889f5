/// <summary>
/// After Aerin picks it up, adds scarecrow_rake to the inventory.
/// </summary>
[System.Serializable]
public class Item_Scarecrow_Rake : ItemPickup
{
	public override void Picked()
	{
		Inventory.instance.Add("scarecrow_rake");
	}
}
