/*
 * Keeps one persistent audio object reachable through static lookups: Instance finds the
 * GameObject named AudioManager, and two AudioSource accessors pick its first source without or
 * with playOnAwake, used for one-shot effects and background music. Each lookup is cached in a
 * static field after the first successful call. Start applies the saved sound and music switches
 * by enabling or disabling those sources, and UpdateSound or UpdateMusic must be called again
 * whenever a switch changes.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public GameConfig config;
	static AudioManager sharedInstance;
    static AudioSource sharedAudioSource;
    static AudioSource sharedAudioSourceBackground;
    public AudioSource audioSource;

    public AudioClip musicBackground;
	public AudioClip[] collapseLevel1_1;
	public AudioClip[] collapseLevel1_2;
	public AudioClip[] collapseLevel2_1;
	public AudioClip[] collapseLevel2_2;
	public AudioClip[] collapseLevel3_1;
	public AudioClip[] collapseLevel3_2;
	public AudioClip bombExploded;
	public AudioClip outOfMove;
    public AudioClip buttonClicked;
    public AudioClip fingerMove;
    public AudioClip drop;
    public AudioClip returned;
    public AudioClip newBlocks;
    public AudioClip gameOver;
    public AudioClip bombOpen;
    public AudioClip newMagicHat;
    public AudioClip bombCancel;
    public AudioClip clockCountDown;
    public AudioClip iceAppear;
    public AudioClip iceBroken;
    public AudioClip iceClearedAll;
    
    /// <summary>
    /// Lazily resolves by name; if no object named AudioManager exists, GetComponent is called on
    /// null and throws.
    /// </summary>
    public static AudioManager Instance() {
        
        if (sharedInstance == null) {
	
			GameObject audioObj = GameObject.Find("AudioManager");
			sharedInstance = audioObj.GetComponent<AudioManager>();
            
        }

		return sharedInstance;
	}

    /// <summary>
    /// The effect source is the first AudioSource with playOnAwake off; if none qualifies this
    /// returns null, and the search repeats on every call until one is found.
    /// </summary>
    public static AudioSource AudioSource()
    {
        if (sharedAudioSource == null)
        {
            GameObject audioObj = GameObject.Find("AudioManager");
            AudioSource[] listAudioSource = audioObj.GetComponents<AudioSource>();
            print(listAudioSource.Length);
            foreach (var source in listAudioSource)
            {
                if (!source.playOnAwake)
                {
                    sharedAudioSource = source;
                    break;
                }
            }
        }
        return sharedAudioSource;
    }

    /// <summary>
    /// The music source is identified only by playOnAwake being on, so that inspector setting
    /// decides which source plays music.
    /// </summary>
    public static AudioSource AudioSourceBackground()
    {
        if (sharedAudioSourceBackground == null)
        {
            GameObject audioObj = GameObject.Find("AudioManager");
            AudioSource[] listAudioSource = audioObj.GetComponents<AudioSource>();
            foreach (var source in listAudioSource)
            {
                if (source.playOnAwake)
                {
                    sharedAudioSourceBackground = source;
                    break;
                }
            }
        }
        return sharedAudioSourceBackground;
    }
    
    /// <summary>
    /// PlayOneShot lets overlapping effects share the single effect source; when UpdateSound has
    /// disabled that source, nothing is heard, which is how the sound switch silences effects.
    /// </summary>
    public static void PlaySound(AudioClip clip)
    {
        AudioManager.AudioSource().PlayOneShot(clip);
    }

    // Use this for initialization
    void Start () {
        AudioManager.UpdateSound();
        AudioManager.UpdateMusic();
    }

    public static void UpdateSound()
    {
        GameData gameData = GameData.GetSharedGamedata();
        AudioSource().enabled = !gameData.isSoundOff;
    }

    public static void UpdateMusic()
    {
        GameData gameData = GameData.GetSharedGamedata();
        AudioSourceBackground().enabled = !gameData.isMusicOff;
    }

    /// <summary>
    /// Survives scene loads so the cached static sources keep pointing at live components.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
    }
}
