/*
 * Plays named sounds at this object's position; PlayRandom plays a random entry with varied pitch
 * on roughly 15% of calls.
 */
using UnityEngine;
using ManiaGauntlet;

public class AnimateSfx : MonoBehaviour {
    public string[] sounds;

    public Sfx PlaySound(string sound) {
        return Settings<SfxSettings>.Instance.PlaySound(sound, transform.position);
    }

    public void PlayRandom() {
        if (Random.value < .15f)
            PlaySound(sounds[Random.Range(0, sounds.Length)]).ApplyEffect(new RandomPitchEffect(0.9f, 1.3f));
    }
}
