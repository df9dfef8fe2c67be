// Stand-in for the games services wrapper's video capabilities: a copy of what the handle holds.
using System;
using GooglePlayGames.Native.Cwrapper;

namespace GooglePlayGames.Native.PInvoke
{
    public class NativeVideoCapabilities
    {
        readonly bool camera;
        readonly bool mic;

        NativeVideoCapabilities(bool camera, bool mic)
        {
            this.camera = camera;
            this.mic = mic;
        }

        public bool IsCameraSupported()
        {
            return camera;
        }

        public bool IsMicSupported()
        {
            return mic;
        }

        public static NativeVideoCapabilities FromPointer(IntPtr pointer)
        {
            if (pointer.Equals(IntPtr.Zero))
            {
                return null;
            }
            bool camera, mic;
            VideoManager.ReadCapabilities(pointer, out camera, out mic);
            return new NativeVideoCapabilities(camera, mic);
        }
    }
}
