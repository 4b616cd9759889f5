using UnityEngine;

// The editor's ring under a waypoint or a building (prefab Prefabs/Editor/circle): its colour tells the state.
[System.Serializable]
public class circle : MonoBehaviour {
	public virtual void SetColor(Color c) {
		peltaviaTools.SetColor(gameObject, c);
	}

	public virtual void Activate() {
		SetColor(Color.red);
	}

	public virtual void Deactivate() {
		SetColor(Color.white);
	}

	public virtual void Connected() {
		SetColor(Color.green);
	}

	public virtual void Disconnected() {
		SetColor(Color.white);
	}
}
