// Stand-in for FMODUnity.RuntimeManager (FMOD for Unity): creates event instances and buses, records them; no audio.
using System.Collections.Generic;
using FMOD.Studio;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static readonly List<EventInstance> Instances = new List<EventInstance>();
        private static readonly Dictionary<string, BusState> buses = new Dictionary<string, BusState>();

        /// <summary>
        /// Each read builds a new, unconnected System, unlike FMOD for Unity, which keeps one
        /// initialized core system.
        /// </summary>
        public static FMOD.System CoreSystem => new FMOD.System();

        public static EventInstance CreateInstance(string path)
        {
            var instance = new EventInstance { state = new EventState { path = path } };
            Instances.Add(instance);
            return instance;
        }

        public static Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out var state))
                buses[path] = state = new BusState();
            return new Bus { state = state };
        }

        public static EventDescription GetEventDescription(string path) => new EventDescription();
    }
}
