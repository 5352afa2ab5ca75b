using System.Collections;
using UnityEngine;

/// <summary>
/// BGM script class.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BGMScript : MonoBehaviour {
    /// <summary>The singleton object name.</summary>
    public static string cSingletonObjectName = "BGM";

    /// <summary>Gets BGM master volume.</summary>
    public static float aMasterVolume {
        get { return sMasterVolume;  }
    }

    /// <summary>Main BGMScript object.</summary>
    public static BGMScript main;

    /// <summary>AudioSource of BGM.</summary>
    private static AudioSource sSingletonAudioSource;
    /// <summary>BGM volume scaling.</summary>
    private static float sVolumeScale;
    /// <summary>BGM master volume.</summary>
    private static float sMasterVolume;
    /// <summary>Flag to mute BGM.</summary>
    private static bool sMute;
    /// <summary>Flag to indicate BGM is fading.</summary>
    private static bool sIsFading;
    /// <summary>Flag to stop BGM fading.</summary>
    private static bool sStopFading;

    /// <summary>Volume scale param.</summary>
    public float paramVolumeScale = 1f;

    /// <summary>Start this instance.</summary>
    private void Start() {
        // The first instance to start becomes the singleton. The statics outlive scene loads, so
        // later BGM objects only pass their clip on to it.
        if (sSingletonAudioSource == null) {
            main = this;
            sSingletonAudioSource = audio;
            sVolumeScale = paramVolumeScale;
            sMasterVolume = 1f;

            // Mute can be set before any instance exists, because Mute only stores the flag when
            // there is no source, so it is honoured here.
            if (sMute) {
                sSingletonAudioSource.volume = 0;
            }

            // don't destroy when level loaded
            DontDestroyOnLoad(sSingletonAudioSource.gameObject);
            // Volume becomes master times scale, e.g. 1 * 0.5 = 0.5. Skipped while muted.
            SetVolume(1f);
            
        } else {
            AudioSource lAudioSource = audio;
            // A later scene's auto-play clip goes to the singleton, so each scene can name its own
            // music.
            if (lAudioSource.playOnAwake) {
                PlayMusic(lAudioSource.clip, lAudioSource.loop);
            }
            // This Start is called multiple time if the singleton instance exists;
            // Destory the onject if the singleton instance exists.
            DestroyObject(gameObject);
        }
    }

    /// <summary>Raises the level was loaded event.</summary>
    /// <param name="pLevel">P level.</param>
    private void OnLevelWasLoaded (int pLevel) {
        // A scene load undoes a pause. Mute still keeps the volume at 0.
        if (sSingletonAudioSource != null) {
            PauseMusic(false);
        }
    }

    /// <summary>Raises the application quit event.</summary>
    private void OnApplicationQuit () {
        if (sSingletonAudioSource != null) {
            DestroyObject(sSingletonAudioSource.gameObject);
            // Cleared so that a later Start treats its instance as the first.
            sSingletonAudioSource = null;
        }
    }

    /// <summary>Plays the music.</summary>
    /// <param name="pAudioClip">A clip to play.</param>
    /// <param name="pLoop">loop to play.</param>
    public static void PlayMusic (AudioClip pAudioClip, bool pLoop) {
        if (sSingletonAudioSource == null) {
            Debug.LogError("can't find BGM object");
            return;
        }

        // A running fade stops at its next frame and cannot override the new clip's volume. This
        // also happens when the same clip is requested.
        sStopFading = true;

        // The same clip keeps playing without a restart. The fade is still cancelled, but the
        // volume is left as it was. A clip that a fade to 0 stopped starts again.
        if (sSingletonAudioSource.clip == pAudioClip && sSingletonAudioSource.isPlaying) {
            return;
        }

        if (sSingletonAudioSource.clip != null) {
            sSingletonAudioSource.Stop();
        }

        sSingletonAudioSource.clip = pAudioClip;

        // A null clip leaves the music stopped and cleared.
        if (sSingletonAudioSource.clip != null) {
            if (sMute) {
                sSingletonAudioSource.volume = 0f;
            } else {
                sSingletonAudioSource.volume = sMasterVolume * sVolumeScale;
            }
            sSingletonAudioSource.loop = pLoop;
            sSingletonAudioSource.Play();
        }
    }

    /// <summary>Pause BGM.</summary>
    /// <param name="pPause">Flag whether to pause.</param>
    public static void PauseMusic (bool pPause) {
        if (sSingletonAudioSource == null) {
            Debug.LogError("can't find BGM object");
            return;
        }

        if (sSingletonAudioSource.clip != null) {
            // Pausing only zeroes the volume. The clip keeps playing and its position keeps
            // moving.
            if (pPause) {
                sSingletonAudioSource.volume = 0f;
            } else if (!sMute) {
                sSingletonAudioSource.volume = sMasterVolume * sVolumeScale;
            }
        }
    }

    /// <summary>Sets the volume.</summary>
    /// <param name="pVolume">volume value to set.</param>
    public static void SetVolume (float pVolume) {
        if (sSingletonAudioSource == null) {
            Debug.LogError("can't find BGM object");
            return;
        }

        // Stored even while muted, so unmuting restores it, e.g. master 0.8 * scale 0.5 = 0.4.
        sMasterVolume = pVolume;
        if (!sMute) {
            sSingletonAudioSource.volume = pVolume * sVolumeScale;
        }
    }

    /// <summary>Reapplies the master volume.</summary>
    public static void SetMaxVolume () {
        // Restores the full master volume after a pause or fade lowered it.
        SetVolume(sMasterVolume);
    }

    /// <summary>Mute the specified pMute.</summary>
    /// <param name="pMute">Flag whether to mute or not.</param>
    public static void Mute (bool pMute) {
        sMute = pMute;
        // The flag is kept even without a source and is picked up by Start.
        if (sSingletonAudioSource != null) {
            if (pMute) {
                sSingletonAudioSource.volume = 0f;
            } else {
                sSingletonAudioSource.volume = sMasterVolume * sVolumeScale;
            }
        }
    }

    /// <summary>FadeOut the specified pFadeOutDelay and pFadeOutVolume.</summary>
    /// <param name="pFadeOutDelay">Fade out delay.</param>
    /// <param name="pFadeOutVolume">Fade out volume.</param>
    public static void FadeOut (float pFadeOutDelay, float pFadeOutVolume) {
        if (sSingletonAudioSource == null) {
            Debug.LogError("can't find BGM object");
            return;
        }
        main.StartCoroutine(main._FadeOut(pFadeOutDelay, pFadeOutVolume));
    }

    /// <summary>Coroutine fading the volume out.</summary>
    /// <returns>The fade out.</returns>
    /// <param name="pFadeOutDelay">P fade out delay.</param>
    /// <param name="pFadeOutVolume">P fade out volume.</param>
    private IEnumerator _FadeOut(float pFadeOutDelay, float pFadeOutVolume) {
        // Asks a running fade to stop and waits one frame before taking over.
        if (sIsFading) {
            sStopFading = true;
            yield return null;
        }
        sIsFading = true;
        sStopFading = false;

        float lFadeTimer = 0f;
        // The source volume already includes the volume scale, so only the target is scaled.
        float lStartVolume = sSingletonAudioSource.volume;
        // Linear fade, e.g. a 2 s delay at 0.5 s gives factor 0.25, a quarter of the way from the
        // start volume to the target.
        while (lFadeTimer < pFadeOutDelay) {
            if (sStopFading) break;

            // linear fade
            float lFadeLerpFactor = (lFadeTimer / pFadeOutDelay);
            float lFadeVolume = Mathf.Lerp(lStartVolume, pFadeOutVolume * sVolumeScale, lFadeLerpFactor);
            if (!sMute) {
                sSingletonAudioSource.volume = lFadeVolume;
            }
            lFadeTimer += Time.deltaTime;
            yield return null;
        }

        // A cancelled fade leaves the volume where it stopped. Only a finished fade sets the
        // target, and a target of 0 also stops the clip.
        if (!sStopFading) {
            if (!sMute) {
                sSingletonAudioSource.volume = pFadeOutVolume * sVolumeScale;
            }
            if (pFadeOutVolume == 0f && sSingletonAudioSource.clip != null) {
                sSingletonAudioSource.Stop();
            }
        }
        // Cleared even after a cancel, so the next fade starts normally.
        sIsFading = false;
    }
}
