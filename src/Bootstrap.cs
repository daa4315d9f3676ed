/// <summary>
/// Hides the cursor, makes sure one object named "Persistent", loaded from Resources, exists and
/// survives scene loads, then destroys its own GameObject.
/// </summary>
public class Bootstrap : UnityEngine.MonoBehaviour
{
	private void Awake()
	{
		UnityEngine.Cursor.visible = false;

		if (UnityEngine.GameObject.Find("Persistent") == null)
		{
			UnityEngine.GameObject persistentGameObject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Persistent") as UnityEngine.GameObject) as UnityEngine.GameObject;
			// The lookup above finds the object by name, so the clone is renamed to the exact name
			// it checks for.
			persistentGameObject.name = "Persistent";
			UnityEngine.Object.DontDestroyOnLoad(persistentGameObject);
		}

		UnityEngine.Object.Destroy(this.gameObject);
	}
}
