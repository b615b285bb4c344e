using UnityEngine;

public class SoundManger : MonoBehaviour {
    public AudioClip handsUpSound;

    /// <summary>Plays the hands-up clip on this object's AudioSource unless it is already playing.</summary>
    public void HandsUpSoundPlay() {
        AudioSource source = GetComponent<AudioSource> ();
        if (!source.isPlaying) {
            source.clip = handsUpSound;
            source.Play ();
        }
    }

    public void HandsUpSoundStop() {
        GetComponent<AudioSource> ().Stop ();
    }
}
