/// <summary>
/// After Aerin picks it up, adds a leaf to the inventory.
/// </summary>
[System.Serializable]
public class Item_Leaf : ItemPickup
{
	public override void Picked()
	{
		Inventory.instance.Add("leaf");
	}
}
