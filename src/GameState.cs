/// <summary>
/// Holds the level index and health shared across scenes through a static Instance that the first
/// Awake claims. Later copies remove only this component and leave their GameObject. On each scene
/// load it calls Auto.VolumeTo on its AudioSource with 0 and 1 for scene index 1, and with 0.4 and
/// 0.5 otherwise.
/// </summary>
public class GameState : UnityEngine.MonoBehaviour
{
    public const float startingHealth = 200f;

    public static GameState Instance
    {
        get; private set;
    }

    public int level;
    public float health;

    UnityEngine.AudioSource audioSource;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this);
            return;
        }

        Instance = this;

        level = 0;
        health = 0f;

        audioSource = GetComponent<UnityEngine.AudioSource>();
    }

    void OnLevelWasLoaded(int level)
    {
        if (level == 1)
        {
            StartCoroutine(Auto.VolumeTo(audioSource, 0f, 1f));
        }
        else
        {
            StartCoroutine(Auto.VolumeTo(audioSource, 0.4f, 0.5f));
        }
    }
}
