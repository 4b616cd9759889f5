/// <summary>
/// After Aerin picks it up, adds scarecrow_pumpkin to the inventory.
/// </summary>
[System.Serializable]
public class Item_Scarecrow_Pumpkin : ItemPickup
{
	public override void Picked()
	{
		Inventory.instance.Add("scarecrow_pumpkin");
	}
}
