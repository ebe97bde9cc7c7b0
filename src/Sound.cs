using UnityEngine;

/// <summary>
/// Music and effects, played from clips under Consts.Path_Sound. EffectVolume and BgVolume are 0 to 1;
/// music takes its volume at once, effects on their next play.
/// </summary>
public class Sound : Singleton<Sound>
{
    private AudioSource bgSource;
    private AudioSource effectSource;
    private float effectVolume = 1;

    public float EffectVolume
    {
        get { return effectVolume; }
        set { effectVolume = value; }
    }

    public float BgVolume
    {
        get { return bgSource.volume; }
        set { bgSource.volume = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        bgSource = gameObject.AddComponent<AudioSource>();
        bgSource.loop = true;
        effectSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBg(string id)
    {
        bgSource.clip = Resources.Load<AudioClip>(Consts.Path_Sound + id);
        bgSource.Play();
    }

    public void PlayEffect(string id)
    {
        effectSource.PlayOneShot(Resources.Load<AudioClip>(Consts.Path_Sound + id), effectVolume);
    }
}
