/*
 * Wraps one AudioSource as a reusable voice, with linear rolloff set in Awake. Update deactivates
 * the object once a non-looping clip stops. Each Play call reactivates it, and the overloads
 * taking a ClipSetup load the clip and volume first. Play with no setup only reactivates the
 * object.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public bool FADEOUT = false;
    AudioSource _Source;
    void Awake()
    {
        this._Source = this.gameObject.GetComponent<AudioSource>();
        this._Source.rolloffMode = AudioRolloffMode.Linear;
    }
    void Update()
    {
        if(!this._Source.isPlaying && !this._Source.loop)
        {
            this.gameObject.SetActive(false);
        }
    }
    public void Play(SoundManager.ClipSetup set) {
        this.gameObject.SetActive(true);  
        this._Source.volume = set._Vol;
        this._Source.clip = set._Clip;
        this._Source.Play();
    }
    public void Play()
    {
        this.gameObject.SetActive(true);
    }

    public void PlayDelayed(SoundManager.ClipSetup set, float delay)
    {
        this.gameObject.SetActive(true);
        this._Source.clip = set._Clip;
        this._Source.volume = set._Vol;
        this._Source.PlayDelayed(delay);
    }
}
