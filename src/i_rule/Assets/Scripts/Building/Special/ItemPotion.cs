/// <summary>
/// After Aerin picks it up, shows windowItem at potion.
/// </summary>
[System.Serializable]
public class ItemPotion : ItemPickup
{
	public override void Picked()
	{
		windowItem.instance.Show("potion");
	}
}
