/*
 * Loads and plays game audio through FMOD Studio and can measure the music's spectrum. Awake
 * creates one event instance for every value of the music, sound and clean-sound enums, and later
 * calls look each one up by casting the enum to an index. Clean sounds are all started muted in
 * Awake; PlayCleanSound and StopCleanSound only change which one Update ramps up through its
 * "Volume" parameter. PlayMusic swaps the current music instance and applies the squared volume
 * setting. When frequency bands are requested, it inserts an FFT DSP on the master channel group,
 * and Update turns its spectrum into 16 bands each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FMOD.Studio;
using UnityEngine;

public class RgSoundManager : MonoBehaviour
{
    [SerializeField]
    private float musicVolume = -1f;
    
    [SerializeField]
    private float sfxVolume = -1f;
    
    /// <summary>
    /// Only allocated by PlayMusic with frequency bands enabled, so while useFreqBands is true it
    /// must already hold at least COUNT_OF_FREQ_BANDS entries.
    /// </summary>
    public float[] freqBand;
    public bool useFreqBands;
    
    private float[] samples = new float[MAX_SAMPLES];

    public bool isMusicPlaying;
    public MusicTrackTypes.MusicTrackType currentMusicTrackType;
    public CleanSoundTypes.CleanSoundType currentCleanSoundType;

    /// <summary>
    /// Each list holds one instance per enum value in Enum.GetValues order, so an (int) cast
    /// reaches the right instance only if the enum values run from 0 without gaps.
    /// </summary>
    private List<EventInstance> musicInstances = new();
    private List<EventInstance> soundInstances = new(); 
    private List<EventInstance> cleanSoundInstances = new();
    
    /// <summary>
    /// -1 means no clean sound is ramping. Values from 0 up to just below 1 make Update keep
    /// raising the volume.
    /// </summary>
    private float currentCleanSoundVolume = -1f;
    private EventInstance currentMusicInstance;
    private PARAMETER_ID pID;
    private PARAMETER_DESCRIPTION pd;
    
    private const int MAX_SAMPLES = 512;
    private const int COUNT_OF_FREQ_BANDS = 16;
    private FMOD.DSP fft;
    private bool isFftInitialized;

    private bool isCreated;

    private FMOD.Studio.Bus masterBus;

    /// <summary>
    /// The isCreated check only guards against a repeat Awake on this same component. The object is
    /// also kept alive across scene loads.
    /// </summary>
    private void Awake()
    {
        if (!isCreated)
        {
            isCreated = true;

            Debug.Log("Sound initialization");
            DontDestroyOnLoad(gameObject);

            foreach (MusicTrackTypes.MusicTrackType musicTrackType in Enum.GetValues(typeof(MusicTrackTypes.MusicTrackType)))
            {
                var eventInstance = FMODUnity.RuntimeManager.CreateInstance("event:/" + musicTrackType.ToString());
                musicInstances.Add(eventInstance);
            }

            foreach (SoundTypes.SoundType soundType in Enum.GetValues(typeof(SoundTypes.SoundType)))
            {
                var eventInstance = FMODUnity.RuntimeManager.CreateInstance("event:/" + soundType.ToString());
                soundInstances.Add(eventInstance);
            }

            foreach (CleanSoundTypes.CleanSoundType cleanSoundType in Enum.GetValues(typeof(CleanSoundTypes.CleanSoundType)))
            {
                var eventInstance = FMODUnity.RuntimeManager.CreateInstance("event:/" + cleanSoundType.ToString());
                cleanSoundInstances.Add(eventInstance);
            }

            masterBus = FMODUnity.RuntimeManager.GetBus("Bus:/");
            
            // Starting every clean sound muted lets later calls switch between them by changing
            // the "Volume" parameter alone, without starting or stopping events.
            foreach (var csi in cleanSoundInstances)
            {
                csi.start();
                csi.setParameterByName("Volume", 0);
            }

            currentCleanSoundVolume = -1f;
        }
    }

    private void Start()
    {
        UpdateVolumesForDisplaying();
    }

    private void Update()
    {
        // Ramps only while the volume is in [0, 1). For example, with a step of 0.05 from 0, it
        // takes 20 frames to reach 1, after which the clamp holds it at 1 and the ramp stops.
        if (currentCleanSoundVolume > -1f && currentCleanSoundVolume < 1f)
        {
            currentCleanSoundVolume += CleanSoundTypes.GetVolumeIncreaseStep(currentCleanSoundType);
            currentCleanSoundVolume = Mathf.Clamp01(currentCleanSoundVolume);
            cleanSoundInstances[(int)currentCleanSoundType].setParameterByName("Volume", currentCleanSoundVolume);
        }
        
        if (useFreqBands)
        {
            GetSpectrumAudioSource();
            MakeFrequencyBands();
        }
    }

    public void PlayMusic(MusicTrackTypes.MusicTrackType trackName, bool _useFreqBands = false)
    {
        UpdateVolumesForDisplaying();
        
        // When music is muted, the track is still remembered as current without starting, so
        // PlayCurrentMusic can start it later.
        if (RG.data.settingsMusic == 0 || RG.DebugMuteMusic)
        {
            useFreqBands = false;
            StopCurrentMusic();
            currentMusicInstance = musicInstances[(int)trackName];
            currentMusicTrackType = trackName;
            return;
        }

        // Asking again for the track that is already playing keeps it playing instead of
        // restarting it.
        if (isMusicPlaying && currentMusicTrackType == trackName)
        {
            return;
        }

        StopCurrentMusic();

        useFreqBands = _useFreqBands;
        
        if (useFreqBands)
        {
            freqBand = new float[COUNT_OF_FREQ_BANDS];
            InitFFT();
        }
        else
        {
            // Without FFT, samples is reset to 512 zeros.
            samples = new float[MAX_SAMPLES];
        }
        
        currentMusicInstance = musicInstances[(int)trackName];
        currentMusicInstance.start();
        
        currentMusicTrackType = trackName;
        
        isMusicPlaying = true;
        
        UpdateMusicVolume();

        // Clears any fade-out left over on this instance from an earlier SetFadeOut.
        SetFadeOut(0);
        
        // Looks up the "Game Speed" parameter of the new track's event description and keeps its
        // id.
        FMODUnity.RuntimeManager.GetEventDescription("event:/" + trackName).getParameterDescriptionByName(
            "Game Speed", out pd);

        pID = pd.id;
    }

    public void PlayCurrentMusic()
    {
        currentMusicInstance.start();

        UpdateMusicVolume();
        
        isMusicPlaying = true; 
    }

    public bool IsCurrentMusicPlaying()
    {
        // Any state other than STOPPED counts as playing, including starting and stopping.
        currentMusicInstance.getPlaybackState(out var playbackState);
        return playbackState != PLAYBACK_STATE.STOPPED;
    }

    public void UpdateMusicVolume()
    {
        // The setting is squared, then scaled by 0.9. For example, a music setting of 0.5 gives
        // 0.5 × 0.5 × 0.9 = 0.225.
        currentMusicInstance.setVolume(RG.data.settingsMusic * RG.data.settingsMusic * 0.9f);
        
        UpdateVolumesForDisplaying();
    }

    /// <summary>
    /// Copies the current settings into the serialized fields. It skips the copy while RG.data is
    /// not yet set, which lets Start call it early.
    /// </summary>
    private void UpdateVolumesForDisplaying()
    {
        if (RG.data == null)
            return;
        musicVolume = RG.data.settingsMusic;
        sfxVolume = RG.data.settingsSound;
    }
    
    public void UpdateSpraySoundsVolume()
    {
        cleanSoundInstances.ForEach(csi => 
            csi.setVolume(RG.data.settingsSound * RG.data.settingsSound));

        UpdateVolumesForDisplaying();
    }
    
    public void StopCurrentMusic()
    {
        isMusicPlaying = false;
        currentMusicInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        currentMusicTrackType = MusicTrackTypes.MusicTrackType.None;
    }

    public void PlaySound(SoundTypes.SoundType soundType, float volume = 1)
    {
        if (RG.data.settingsSound == 0)
        {
            return;
        }
        
        if (soundType == SoundTypes.SoundType.None)
        {
            return;
        }
        
        // There is one instance per sound type, so playing a type that is already playing restarts
        // it instead of layering a second copy.
        soundInstances[(int)soundType].start();
        soundInstances[(int)soundType].setVolume(RG.data.settingsSound * RG.data.settingsSound * volume);

        UpdateVolumesForDisplaying();
    }

    public void StopSound(SoundTypes.SoundType soundType)
    {
        soundInstances[(int)soundType].stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    public void PlayCleanSound(CleanSoundTypes.CleanSoundType cleanSoundType)
    {
        // Mutes the previously active clean sound first, so only one is audible. Update then ramps
        // the new one up from 0.
        cleanSoundInstances[(int)currentCleanSoundType].setParameterByName("Volume", 0);

        currentCleanSoundType = cleanSoundType;
        
        currentCleanSoundVolume = 0f;
        cleanSoundInstances[(int)currentCleanSoundType].setParameterByName("Volume", 0f);
    }

    /// <summary>
    /// With no argument, the current clean sound is muted. Setting the volume to -1 stops Update's
    /// ramp.
    /// </summary>
    public void StopCleanSound(CleanSoundTypes.CleanSoundType? cleanSoundType = null)
    {
        currentCleanSoundVolume = -1f;
        cleanSoundInstances[(int)(cleanSoundType ?? currentCleanSoundType)].setParameterByName("Volume", 0);
    }

    public void PlaySoundWithDelay(SoundTypes.SoundType soundType, float delayInSeconds)
    {
        StartCoroutine(playSoundWithDelay(soundType, delayInSeconds));
    }

    public void SetParameterToSound(string parameterName, SoundTypes.SoundType soundType, float value)
    {
        soundInstances[(int)soundType].setParameterByName(parameterName, value);
    }

    public void SetParameterToSound(string parameterName, CleanSoundTypes.CleanSoundType soundType, float value)
    {
        cleanSoundInstances[(int)soundType].setParameterByName(parameterName, value);
    }

    public void OnGameSpeedUpdate(float gameSpeed)
    {
        // The parameter is inverted: a game speed of 0.25 sends 0.75.
        currentMusicInstance.setParameterByName("Game Speed", 1 - gameSpeed);
    }

    public void SetFadeOut(float value)
    {
        currentMusicInstance.setParameterByName("FadeOut", value);
    }

    public void SetSiren(bool value)
    {
        currentMusicInstance.setParameterByName("Siren", value ? 1 : 0);
    }

    public void SetGlobalVolume(float volume)
    {
        masterBus.setVolume(volume);
    }
    
    /// <summary>
    /// The sound setting is checked when the delay ends, not when the call is made, and the volume
    /// is always 1.
    /// </summary>
    private IEnumerator playSoundWithDelay(SoundTypes.SoundType soundType, float delayInSeconds)
    {
        yield return new WaitForSeconds(delayInSeconds);
        PlaySound(soundType, 1);
    }

    private void InitFFT()
    {
        // The DSP is created and attached only once. Later PlayMusic calls with bands enabled
        // reuse it.
        if (!isFftInitialized)
        {
            isFftInitialized = true;
            FMODUnity.RuntimeManager.CoreSystem.createDSPByType(FMOD.DSP_TYPE.FFT, out fft);
            fft.setParameterInt((int)FMOD.DSP_FFT.WINDOWTYPE, (int)FMOD.DSP_FFT_WINDOW.HANNING);
            // A 1024-point window gives 512 spectrum bins, which matches MAX_SAMPLES.
            fft.setParameterInt((int)FMOD.DSP_FFT.WINDOWSIZE, 1024);
            FMODUnity.RuntimeManager.CoreSystem.getMasterChannelGroup(out var masterChannelGroup);
            masterChannelGroup.addDSP(FMOD.CHANNELCONTROL_DSP_INDEX.HEAD, fft);
        }
    }
    
    private void GetSpectrumAudioSource()
    {
        // Reads the latest spectrum that the DSP has written and marshals it into the managed FFT
        // parameter struct.
        fft.getParameterData((int)(FMOD.DSP_FFT.SPECTRUMDATA), out IntPtr spectrumPtr, out uint _);
        
        FMOD.DSP_PARAMETER_FFT fftParam =
            (FMOD.DSP_PARAMETER_FFT)Marshal.PtrToStructure(spectrumPtr, typeof(FMOD.DSP_PARAMETER_FFT));

        var spectrumData = fftParam.spectrum;
        
        if (spectrumData.Length > 0)
        {
            // Only the first channel is used. It is resized to 512, so a shorter or longer
            // spectrum is padded with zeros or truncated.
            samples = spectrumData[0];
            Array.Resize(ref samples, MAX_SAMPLES);
        }
    }
    
    private void MakeFrequencyBands()
    {
        int count = 0;
        
        // 512 / (2^16 − 1) ≈ 0.0078, so band i takes about 0.0078 × 2^i bins. Bands 0 to 7 take 1
        // bin each, because the Max forces at least 1 and 0.0078 × 128 is just over 1. Bands 8 to
        // 15 take 2, 4, …, 256 bins.
        float maxFrequency = (MAX_SAMPLES) / (Mathf.Pow(2, COUNT_OF_FREQ_BANDS) - 1);

        for (int i = 0; i < COUNT_OF_FREQ_BANDS; i++)
        {
            int sampleCount = Mathf.Max((int)(maxFrequency * Mathf.Pow(2, i)), 1);
            float average = 0f;
            
            for (int j = 0; j < sampleCount; j++)
            {
                // The requested bins add up to 518, so this guard stops at bin 511. The last band
                // sums 250 bins instead of 256.
                if (count <= MAX_SAMPLES - 1)
                {
                    average += samples[count];
                    count++;
                }
            }
            
            // The stored value is the sum of the band's bins times 10, not a mean.
            freqBand[i] = average * 10f;
        }
    }
}
