// Stand-in for the FMOD audio engine, whose native library and sound device can't be had here.
// It plays no sound: only the members that the game calls, written from its callers.
namespace FMOD
{
    public class Sound
    {
        public RESULT release()
        {
            return RESULT.OK;
        }
    }

    public class ChannelGroup
    {
        private float _volume = 1;

        public RESULT setVolume(float volume)
        {
            _volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = _volume;
            return RESULT.OK;
        }

        public RESULT release()
        {
            return RESULT.OK;
        }
    }

    /// <summary>
    /// One playing sound. A stopped channel answers every later call with ERR_INVALID_HANDLE.
    /// </summary>
    public class Channel
    {
        private float _volume = 1;
        private bool _isStopped;

        public RESULT setVolume(float volume)
        {
            if (_isStopped) return RESULT.ERR_INVALID_HANDLE;
            _volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = _volume;
            return _isStopped ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            return _isStopped ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT stop()
        {
            if (_isStopped) return RESULT.ERR_INVALID_HANDLE;
            _isStopped = true;
            return RESULT.OK;
        }
    }
}
