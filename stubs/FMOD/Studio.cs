// Stand-in for the FMOD Studio API (FMOD.Studio): event instances and buses that remember their state; no audio.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING,
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    public struct PARAMETER_ID
    {
        public uint data1;
    }

    public struct PARAMETER_DESCRIPTION
    {
        public string name;
        public PARAMETER_ID id;
    }

    internal class EventState
    {
        public string path;
        public bool playing;
        public int startCount;
        public float volume = 1f;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    }

    // A handle: copies share one state, as FMOD handles do. The default handle is invalid and ignores every call.
    public struct EventInstance
    {
        internal EventState state;

        public string Path => state?.path;
        public int StartCount => state?.startCount ?? 0;

        /// <summary>
        /// Counts as playing at once, where FMOD can report STARTING first.
        /// </summary>
        public RESULT start()
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.playing = true;
            state.startCount++;
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored and the event is STOPPED at once, where FMOD with ALLOWFADEOUT goes
        /// through STOPPING.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.playing = false;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
        {
            playbackState = state != null && state.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = state?.volume ?? 0f;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>
        /// Any name is stored, where FMOD rejects a parameter the event does not define.
        /// </summary>
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            return state.parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    internal class BusState
    {
        public float volume = 1f;
    }

    public struct Bus
    {
        internal BusState state;

        public RESULT setVolume(float volume)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = state?.volume ?? 0f;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    public struct EventDescription
    {
        private static readonly Dictionary<string, uint> parameterIds = new Dictionary<string, uint>();

        /// <summary>
        /// Ids are numbered from 1 in the order names are first asked for, shared by all events,
        /// unlike FMOD, where they come from the built banks.
        /// </summary>
        public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter)
        {
            if (!parameterIds.TryGetValue(name, out uint id))
                parameterIds[name] = id = (uint)parameterIds.Count + 1;
            parameter = new PARAMETER_DESCRIPTION { name = name, id = new PARAMETER_ID { data1 = id } };
            return RESULT.OK;
        }
    }
}
