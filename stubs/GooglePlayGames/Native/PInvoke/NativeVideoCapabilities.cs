// Stand-in for the games services wrapper's video capabilities: a copy of what the handle holds.
using System;
using GooglePlayGames.Native.Cwrapper;

namespace GooglePlayGames.Native.PInvoke
{
    public class NativeVideoCapabilities
    {
        readonly bool camera;
        readonly bool mic;
        readonly bool writeStorage;

        NativeVideoCapabilities(bool camera, bool mic, bool writeStorage)
        {
            this.camera = camera;
            this.mic = mic;
            this.writeStorage = writeStorage;
        }

        public bool IsCameraSupported()
        {
            return camera;
        }

        public bool IsMicSupported()
        {
            return mic;
        }

        public bool IsWriteStorageSupported()
        {
            return writeStorage;
        }

        public static NativeVideoCapabilities FromPointer(IntPtr pointer)
        {
            if (pointer.Equals(IntPtr.Zero))
            {
                return null;
            }
            bool camera, mic, writeStorage;
            VideoManager.ReadCapabilities(pointer, out camera, out mic, out writeStorage);
            return new NativeVideoCapabilities(camera, mic, writeStorage);
        }
    }
}
