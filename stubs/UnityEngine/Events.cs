// Stand-in for the UnityEngine.Events namespace: four scripts import it and use nothing from it.
namespace UnityEngine.Events {
	public delegate void UnityAction();
}
