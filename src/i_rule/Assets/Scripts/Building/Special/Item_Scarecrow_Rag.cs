/// <summary>
/// After Aerin picks it up, adds scarecrow_rag to the inventory.
/// </summary>
[System.Serializable]
public class Item_Scarecrow_Rag : ItemPickup
{
	public override void Picked()
	{
		Inventory.instance.Add("scarecrow_rag");
	}
}
