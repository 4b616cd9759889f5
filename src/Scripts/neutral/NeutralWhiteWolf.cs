/*
 * A blocker building whose behaviour comes entirely from Building.
 */
using UnityEngine;
public class NeutralWhiteWolf : Building, IBlocker {
	public NeutralWhiteWolf(){
	}
}
