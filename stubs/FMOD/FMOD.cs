// Stand-in for the FMOD core API (FMOD): DSPs and channel groups that accept every call and process no audio.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IntPtr = System.IntPtr;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
    }

    public enum DSP_TYPE
    {
        FFT,
    }

    public enum DSP_FFT
    {
        WINDOWSIZE,
        WINDOWTYPE,
        SPECTRUMDATA,
    }

    public enum DSP_FFT_WINDOW
    {
        HANNING,
    }

    public struct CHANNELCONTROL_DSP_INDEX
    {
        public const int HEAD = -1;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DSP_PARAMETER_FFT
    {
        public int length;
        public int numchannels;

        public float[][] spectrum
        {
            get
            {
                var channels = new float[numchannels][];
                for (int i = 0; i < numchannels; i++)
                    channels[i] = new float[length];
                return channels;
            }
        }
    }

    public struct DSP
    {
        private static IntPtr emptyFft;

        internal Dictionary<int, int> intParameters;

        public RESULT setParameterInt(int index, int value)
        {
            if (intParameters == null) return RESULT.ERR_INVALID_HANDLE;
            intParameters[index] = value;
            return RESULT.OK;
        }

        /// <summary>
        /// Always hands back one empty FFT struct with length and channel count 0, so its spectrum
        /// has no channels, unlike FMOD, whose FFT DSP reports analysed audio.
        /// </summary>
        public RESULT getParameterData(int index, out IntPtr data, out uint length)
        {
            if (emptyFft == IntPtr.Zero)
            {
                emptyFft = Marshal.AllocHGlobal(Marshal.SizeOf<DSP_PARAMETER_FFT>());
                Marshal.StructureToPtr(new DSP_PARAMETER_FFT(), emptyFft, false);
            }
            data = emptyFft;
            length = (uint)Marshal.SizeOf<DSP_PARAMETER_FFT>();
            return RESULT.OK;
        }
    }

    public struct ChannelGroup
    {
        /// <summary>
        /// Attaches nothing, unlike FMOD.
        /// </summary>
        public RESULT addDSP(int index, DSP dsp) => RESULT.OK;
    }

    public struct System
    {
        public RESULT createDSPByType(DSP_TYPE type, out DSP dsp)
        {
            dsp = new DSP { intParameters = new Dictionary<int, int>() };
            return RESULT.OK;
        }

        public RESULT getMasterChannelGroup(out ChannelGroup channelgroup)
        {
            channelgroup = new ChannelGroup();
            return RESULT.OK;
        }
    }
}
