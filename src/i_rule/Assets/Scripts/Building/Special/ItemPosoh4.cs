/// <summary>
/// After Aerin picks it up, shows windowItem2 at posoh4.
/// </summary>
[System.Serializable]
public class ItemPosoh4 : ItemPickup
{
	public override void Picked()
	{
		windowItem2.instance.Show("posoh4");
	}
}
