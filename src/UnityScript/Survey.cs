/// <summary>
/// Shows and hides a panel held in its first child, turns text meshes whose text is a "UI." key
/// into localized text on start, and rescales the back button each frame to screen height; clicking
/// back starts the fade coroutine with Close as its callback.
/// </summary>
[System.Serializable]
public class Survey : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	public static Survey instance;
	private UnityEngine.Transform back;

	public void Awake()
	{
		instance = this;
		back = transform.FindChild("back");
		((clickable)back.GetComponent(typeof(clickable))).OnClick = delegate(UnityEngine.GameObject ob)
		{
			GoToMainMenu();
		};
	}

	public void Start()
	{
		int item = 0;
		UnityEngine.Component[] cache17 = GetComponentsInChildren(typeof(tk2dTextMesh), true);
		for (int num = cache17.Length; item < num; item++)
		{
			// Only text beginning with "UI." counts as a lookup key.
			if (((tk2dTextMesh)cache17[item]).text.IndexOf("UI.") == 0)
			{
				((tk2dTextMesh)cache17[item]).text = LanguageManager_js.GetText(((tk2dTextMesh)cache17[item]).text);
				((tk2dTextMesh)cache17[item]).Commit();
			}
		}
	}

	public void Update()
	{
		// Screen.height / 768, so a 768-pixel screen gives scale 1 and a 384-pixel screen gives
		// 0.5.
		float a = 1 / (768f / UnityEngine.Screen.height);
		back.localScale = new UnityEngine.Vector3(a, a, 1);
	}

	public void OnEnable()
	{
	}

	public void OnDisable()
	{
	}

	public void GoToMainMenu()
	{
		StartCoroutine(fade.instance.In(Close));
	}

	public void Open()
	{
		transform.GetChild(0).active = true;
	}

	public void Close()
	{
		transform.GetChild(0).active = false;
		MapController.instance._MenuOpen();
	}
}
