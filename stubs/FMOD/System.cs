// Stand-in for the FMOD audio engine, whose native library and sound device can't be had here.
// It plays no sound: only the members that the game calls, written from its callers.
using System.IO;

namespace FMOD
{
    public static class Factory
    {
        public static RESULT System_Create(out System system)
        {
            system = new System();
            return RESULT.OK;
        }
    }

    public class System
    {
        public RESULT getVersion(out uint version)
        {
            version = VERSION.number;
            return RESULT.OK;
        }

        /// <summary>
        /// This machine has no sound device.
        /// </summary>
        public RESULT getNumDrivers(out int numDrivers)
        {
            numDrivers = 0;
            return RESULT.OK;
        }

        public RESULT setOutput(OUTPUTTYPE output)
        {
            return RESULT.OK;
        }

        public RESULT init(int maxChannels, INITFLAGS flags, global::System.IntPtr extraDriverData)
        {
            return RESULT.OK;
        }

        public RESULT update()
        {
            return RESULT.OK;
        }

        public RESULT createChannelGroup(string name, out ChannelGroup channelGroup)
        {
            channelGroup = new ChannelGroup();
            return RESULT.OK;
        }

        public RESULT createSound(string name, MODE mode, out Sound sound)
        {
            sound = File.Exists(name) ? new Sound() : null;
            return sound == null ? RESULT.ERR_FILE_NOTFOUND : RESULT.OK;
        }

        public RESULT createStream(string name, MODE mode, out Sound sound)
        {
            return createSound(name, mode, out sound);
        }

        public RESULT playSound(Sound sound, ChannelGroup channelGroup, bool paused, out Channel channel)
        {
            channel = new Channel();
            return RESULT.OK;
        }

        public RESULT close()
        {
            return RESULT.OK;
        }

        public RESULT release()
        {
            return RESULT.OK;
        }
    }
}
