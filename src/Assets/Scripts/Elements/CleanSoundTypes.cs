/*
 * Lists clean sound kinds and gives each a volume step: 0.02 for leaf blowing, otherwise 0.1.
 */
using UnityEngine;

public class CleanSoundTypes
{
    public enum CleanSoundType
    {
        PowerWashing, LeafBlowing, FlamethrowerLoop, None
    }

    public static float GetVolumeIncreaseStep(CleanSoundType cleanSoundType)
    {
        switch (cleanSoundType)
        {
            case CleanSoundType.LeafBlowing: return 0.02f;
        }

        return 0.1f;
    }
}
