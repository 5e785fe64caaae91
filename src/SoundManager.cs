using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Lazily created, as GameManager makes its own; Awake keeps it across scene loads.
    /// </summary>
    static SoundManager instance;
    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Sets the master volume, 0 to 1.
    /// </summary>
    public void SoundVol(float volume)
    {
        AudioListener.volume = volume;
    }
}
