//MonoBehaviour class
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Plays one-shot effects through the AudioSource on this GameObject, and music through
/// musicSourceComponent, in response to GameManager events. Effects are gated by isSoundOn. Music
/// Play calls are gated by isMusicOn, except the one in MUSIC_ON.
/// </summary>
public class SoundManager : MonoBehaviour, IListener
{
    public AudioClip achievementClip;
    public AudioClip buttonClip;
    public AudioClip dieClip;
    public AudioClip getWingClip;
    public AudioClip hitToFrogClip;
    public AudioClip jumpShortClip;
    public AudioClip jumpDefaultClip;
    public AudioClip jumpShortLongClip;
    public AudioClip jumpLongClip;
    public AudioClip landingClip;
    public AudioClip meetAmyClip;
    public AudioClip miniHeartPoppingClip;
    public AudioClip useWingClip;
    public AudioClip dubstepClip;
    public AudioClip endingThemeClip;
    public AudioClip kissingFrogsClip;
    public AudioClip mainClip;
    public AudioClip playingClip;

    /// <summary>
    /// Assigned in Start through GetComponent, so an AudioSource must sit on the same GameObject.
    /// This source only ever uses PlayOneShot, so overlapping effects do not cut each other off.
    /// </summary>
    private AudioSource audioSourceComponent;
    /// <summary>
    /// All music tracks share this one source. Assigning a clip or calling Stop affects whichever
    /// track is current.
    /// </summary>
    public AudioSource musicSourceComponent;

    /// <summary>
    /// These flags stop repeated GO_MAIN or GET_SCORE events from restarting a track that is
    /// already running. Only StopMain and StopPlaying clear them.
    /// </summary>
    private bool mainMusicStartedAlready = false;
    private bool playingMusicStartedAlready = false;

    //Jump sound random play
    private bool isJumpSoundPlayable = true;
    //Landing Sound Random play
    private bool isLandingSoundPlayable = true;
    /// <summary>
    /// These flags are set false by the blocker coroutines to throttle repeated jump, landing and
    /// frog-hit sounds.
    /// </summary>
    private bool isFrogHitPlayable = true;

    void Start()
    {
        GameManager.Instance.AddListener(EVENT_TYPE.MUSIC_ON, this);
        GameManager.Instance.AddListener(EVENT_TYPE.MUSIC_OFF, this);
        GameManager.Instance.AddListener(EVENT_TYPE.GO_MAIN, this);
        GameManager.Instance.AddListener(EVENT_TYPE.GO_PLAY, this);
        GameManager.Instance.AddListener(EVENT_TYPE.CLICK, this);
        GameManager.Instance.AddListener(EVENT_TYPE.JUMP_SOUND, this);
        GameManager.Instance.AddListener(EVENT_TYPE.WING_JUMP_STOP, this);
        GameManager.Instance.AddListener(EVENT_TYPE.LANDING, this);
        GameManager.Instance.AddListener(EVENT_TYPE.DIE, this);
        GameManager.Instance.AddListener(EVENT_TYPE.GET_NEW_LANDMARK, this);
        GameManager.Instance.AddListener(EVENT_TYPE.END_NEW_LANDMARK, this);
        GameManager.Instance.AddListener(EVENT_TYPE.GET_WING, this);
        GameManager.Instance.AddListener(EVENT_TYPE.HIT_TO_FROG, this);
        GameManager.Instance.AddListener(EVENT_TYPE.AMY_APPEAR, this);
        GameManager.Instance.AddListener(EVENT_TYPE.SUCCESS, this);
        GameManager.Instance.AddListener(EVENT_TYPE.GET_SCORE, this);
        GameManager.Instance.AddListener(EVENT_TYPE.QUIT_GAME, this);
        GameManager.Instance.AddListener(EVENT_TYPE.MAIN_MUSIC_OFF, this);
        GameManager.Instance.AddListener(EVENT_TYPE.KISS_START, this);
        GameManager.Instance.AddListener(EVENT_TYPE.GAME_OVER, this);

        audioSourceComponent = GetComponent<AudioSource>();
    }


    /// <summary>
    /// The first call sets the flag and loads the clip. Later calls return early until StopMain
    /// runs. If music is off, the clip is loaded but not started, so a later MUSIC_ON plays it.
    /// </summary>
    void PlayMain()
    {
        if (!mainMusicStartedAlready)
        {
            mainMusicStartedAlready = true;
        }
        else
        {
            return;
        }

        musicSourceComponent.volume = 1;
        musicSourceComponent.loop = true;
        musicSourceComponent.clip = mainClip;

        if (GameManager.Instance.isMusicOn)
            musicSourceComponent.Play();
    }

    /// <summary>
    /// The flag is cleared even when nothing is playing, so the next GO_MAIN loads and starts the
    /// main clip again.
    /// </summary>
    void StopMain()
    {
        mainMusicStartedAlready = false;

        if (musicSourceComponent.isPlaying)
        {
            musicSourceComponent.Stop();
        }
    }

    /// <summary>
    /// Follows the same guard-then-load pattern as PlayMain, but uses playingClip and its own flag.
    /// </summary>
    void PlayPlaying()
    {
        if (!playingMusicStartedAlready)
        {
            playingMusicStartedAlready = true;
        }
        else
        {
            return;
        }

        musicSourceComponent.volume = 1;
        musicSourceComponent.loop = true;
        musicSourceComponent.clip = playingClip;

        if (GameManager.Instance.isMusicOn)
            musicSourceComponent.Play();
    }

    /// <summary>
    /// Stop acts on the shared music source, so this stops whatever clip is loaded, not only
    /// playingClip.
    /// </summary>
    void StopPlaying()
    {
        playingMusicStartedAlready = false;

        if (musicSourceComponent.isPlaying)
        {
            musicSourceComponent.Stop();
        }
    }

    /// <summary>
    /// Has no start guard, and the clip plays once without looping. The Invoke in KISS_START calls
    /// this method by name, so renaming it breaks that call.
    /// </summary>
    void PlayKissingFrogs()
    {
        musicSourceComponent.volume = 1;
        musicSourceComponent.loop = false;
        musicSourceComponent.clip = kissingFrogsClip;

        if (GameManager.Instance.isMusicOn)
            musicSourceComponent.Play();
    }

    /// <summary>
    /// Pause keeps the play position, so ResumeKissingFrogs continues from the same point.
    /// </summary>
    void PauseKissingFrogs()
    {
        if (musicSourceComponent.isPlaying)
        {
            musicSourceComponent.Pause();
        }
    }

    /// <summary>
    /// Calls Play on whatever clip is loaded. This resumes a paused clip, or restarts a stopped
    /// one.
    /// </summary>
    void ResumeKissingFrogs()
    {
        if (GameManager.Instance.isMusicOn)
            musicSourceComponent.Play();
    }

    /// <summary>
    /// The fade starts only if something is playing. Otherwise the call does nothing.
    /// </summary>
    void StopKissingFrogs()
    {
        if (musicSourceComponent.isPlaying)
        {
            StartCoroutine(FadeOutKissingFrogs());  
        }
    }

    IEnumerator FadeOutKissingFrogs()
    {
        // Volume drops by 0.01 each frame. The source stops once volume reaches 0.01 or less,
        // after about 100 frames, so the fade length depends on frame rate.
        for(float vol = 1f; vol > 0f; vol -= 0.01f)
        {
            musicSourceComponent.volume = vol;
            if(vol <= .01f)
            {
                musicSourceComponent.Stop();
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time. During this 0.1 s window, further JUMP_SOUND events are
    /// dropped instead of queued.
    /// </summary>
    IEnumerator JumpSoundBlocker()
    {
        isJumpSoundPlayable = false;

        yield return new WaitForSeconds(0.1f);

        isJumpSoundPlayable = true;
    }

    /// <summary>
    /// Drops LANDING sounds for 0.25 s after one plays.
    /// </summary>
    IEnumerator LandingSoundBlocker()
    {
        isLandingSoundPlayable = false;

        yield return new WaitForSeconds(.25f);

        isLandingSoundPlayable = true;
    }

    /// <summary>
    /// Drops frog-hit sounds for 0.5 s after one plays.
    /// </summary>
    IEnumerator FrogHitSoundBlocker()
    {
        isFrogHitPlayable = false;

        yield return new WaitForSeconds(.5f);

        isFrogHitPlayable = true;
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.CLICK:
                if (!GameManager.Instance.isSoundOn)
                    return;
                audioSourceComponent.PlayOneShot(buttonClip, .85f);
                break;

            case EVENT_TYPE.JUMP_SOUND:               
                // The throttle check comes first, then the sound setting, and only then does the
                // blocker start. This way a muted jump does not open a blocking window.
                if (!isJumpSoundPlayable)
                    return;

                if (!GameManager.Instance.isSoundOn)
                    return;

                StartCoroutine(JumpSoundBlocker());

                // Param must be a boxed int. Values 0 to 3 pick short, default, short-long or
                // long. Any other value plays nothing but still starts the blocker.
                if ((int)Param == 0)
                {
                    audioSourceComponent.PlayOneShot(jumpShortClip);
                }
                else if ((int)Param == 1)
                {
                    audioSourceComponent.PlayOneShot(jumpDefaultClip);
                }
                else if ((int)Param == 2)
                {
                    audioSourceComponent.PlayOneShot(jumpShortLongClip);
                }
                else if ((int)Param == 3)
                {
                    audioSourceComponent.PlayOneShot(jumpLongClip);
                }
                
                break;
            case EVENT_TYPE.WING_JUMP_STOP:
                if (!GameManager.Instance.isSoundOn)
                    return;
                audioSourceComponent.PlayOneShot(useWingClip);
                break;
            case EVENT_TYPE.LANDING:               
                if (!isLandingSoundPlayable)
                    return;

                if (!GameManager.Instance.isSoundOn)
                    return;

                StartCoroutine(LandingSoundBlocker());
                
                audioSourceComponent.PlayOneShot(landingClip, .85f);
                break;
            case EVENT_TYPE.DIE:                
                if (!GameManager.Instance.isSoundOn)
                    return;
                audioSourceComponent.PlayOneShot(dieClip);
                break;

            case EVENT_TYPE.GO_MAIN:
                PlayMain();
                break;
            // Only loads playingClip, without playing it or setting playingMusicStartedAlready.
            // The track actually starts when GET_SCORE calls PlayPlaying.
            case EVENT_TYPE.GO_PLAY:
                musicSourceComponent.volume = 1;
                musicSourceComponent.loop = true;
                musicSourceComponent.clip = playingClip;
                break;

            case EVENT_TYPE.MUSIC_OFF:
                if (musicSourceComponent.isPlaying)
                {
                    musicSourceComponent.Pause();
                }
                break;
            case EVENT_TYPE.MUSIC_ON:                
                // Plays whatever clip is loaded, without checking isMusicOn. After a Pause from
                // MUSIC_OFF, this resumes from the same position.
                musicSourceComponent.Play();
                break;

            case EVENT_TYPE.GET_NEW_LANDMARK:
                // The kissing music pauses before the sound-setting check, so it pauses even when
                // effects are off. END_NEW_LANDMARK resumes it.
                PauseKissingFrogs();
                if (!GameManager.Instance.isSoundOn)
                    return;
                audioSourceComponent.PlayOneShot(achievementClip);
                break;
            case EVENT_TYPE.GET_WING:
                if (!GameManager.Instance.isSoundOn)
                    return;
                audioSourceComponent.PlayOneShot(getWingClip,.75f);
                break;
            case EVENT_TYPE.HIT_TO_FROG:
                if (!GameManager.Instance.isSoundOn)
                    return;
                // Here the sound setting is checked before the throttle. A muted hit therefore
                // never starts the half-second block.
                if (!isFrogHitPlayable)
                    return;

                StartCoroutine(FrogHitSoundBlocker());
                audioSourceComponent.PlayOneShot(hitToFrogClip);
                break;
            case EVENT_TYPE.AMY_APPEAR:
                if (!GameManager.Instance.isSoundOn)
                    return;
                audioSourceComponent.PlayOneShot(meetAmyClip, .39f);
                break;                        
            case EVENT_TYPE.SUCCESS:
                // Gameplay music stops before the sound check, so it stops even when effects are
                // muted.
                StopPlaying();

                if (!GameManager.Instance.isSoundOn)
                    return;
                audioSourceComponent.PlayOneShot(miniHeartPoppingClip);
                break;

            case EVENT_TYPE.GET_SCORE:
                PlayPlaying();
                break;
            case EVENT_TYPE.QUIT_GAME:
                StopPlaying();
                break;

            case EVENT_TYPE.MAIN_MUSIC_OFF:
                StopMain();
                break;

            case EVENT_TYPE.KISS_START:                
                // Starts the kissing-frogs track after a 0.2 s delay.
                Invoke("PlayKissingFrogs",0.2f);
                break;
            case EVENT_TYPE.END_NEW_LANDMARK:
                ResumeKissingFrogs();
                break;
            // Param must be a boxed int that can be compared with a RESULT_STATE value.
            case EVENT_TYPE.GAME_OVER:
                // Only SUCCESS fades out the kissing-frogs music.
                if((int)Param == (int)GameManager.RESULT_STATE.SUCCESS)
                    StopKissingFrogs();
                break;
            default:
                break;
        }

    }

}
