// Stand-in for System.Speech's audio format enums, which Mono does not ship.
namespace System.Speech.AudioFormat
{
    public enum AudioBitsPerSample { Eight = 8, Sixteen = 16 }

    public enum AudioChannel { Mono = 1, Stereo = 2 }
}

namespace System.Speech.Synthesis { internal static class NamespacePlaceholder { } }
