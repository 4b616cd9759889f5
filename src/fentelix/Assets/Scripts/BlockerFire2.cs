/*
 * Removes a fire blocker by switching off every child particle emitter, then deleting the building
 * five seconds later through BuildingsController.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerFire2 : Building {
public override void Start () {
	base.Start();
	
}

public override IEnumerator FireDown() {
	Component[] epis = transform.GetComponentsInChildren(typeof(ParticleEmitter));
	for(int a = 0; a<epis.Length; a++)(epis[a] as ParticleEmitter).emit = false;
	yield return new WaitForSeconds(5);
	BuildingsController.instance.Delete(this, true);
}
}
