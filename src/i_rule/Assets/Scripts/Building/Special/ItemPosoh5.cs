[System.Serializable]
public class ItemPosoh5 : ItemPickup
{
	// the chains that hold it, opened by NeutralChains: Aerin can take it when both are open
	public int chains;

	public override void Picked()
	{
		windowItem2.instance.Show("posoh5");
	}
}
