// Stand-in for the FMOD audio engine, whose native library and sound device can't be had here.
// It plays no sound: only the members that the game calls, written from its callers.
using System;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_FILE_NOTFOUND,
        ERR_INVALID_HANDLE
    }

    [Flags]
    public enum MODE : uint
    {
        DEFAULT = 0,
        LOOP_NORMAL = 1,
        _2D = 2
    }

    [Flags]
    public enum INITFLAGS : uint
    {
        NORMAL = 0
    }

    public enum OUTPUTTYPE
    {
        AUTODETECT,
        NOSOUND
    }
}
