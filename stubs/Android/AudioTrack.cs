// Stand-in for Android's Android.Media.AudioTrack and the enums the code passes to it: the sound
// device of the console. It takes what is written to it and plays nothing.
using System.Threading.Tasks;

namespace Android.Media
{
    public enum Stream { Music }

    public enum ChannelConfiguration { Mono, Stereo }

    public enum Encoding { Pcm16bit }

    public enum AudioTrackMode { Stream }

    public class AudioTrack : System.IDisposable
    {
        public AudioTrack(Stream streamType, int sampleRateInHz, ChannelConfiguration channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode)
        {
        }

        public void Play() { }

        public void Stop() { }

        public void Flush() { }

        public void Release() { }

        public void Dispose() { }

        public void SetStereoVolume(float leftGain, float rightGain) { }

        // The bytes are taken at once, so the write's task has completed when it is returned.
        public Task<int> WriteAsync(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            return Task.FromResult(sizeInBytes);
        }
    }
}
