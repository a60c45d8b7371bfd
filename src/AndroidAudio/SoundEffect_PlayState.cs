/*
 * Enumerates four playback states for a sound effect; Stopped is zero, so an unset value reads
 * Stopped.
 */
#region Using Statements
using Android;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Content;
#endregion

namespace AndroidAudio
{
    public enum SoundEffect_PlayState
    {
        Stopped = 0,
        Initialised,
        Playing,
        Paused
    }
}
