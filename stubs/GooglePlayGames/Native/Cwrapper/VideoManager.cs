// Stand-in for the games services native library's video functions. Responses live in a handle
// table keyed by a counter; the pointer handed out is the key.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.Cwrapper
{
    public static class VideoManager
    {
        sealed class Capabilities
        {
            public bool Camera;
            public bool Mic;
        }

        sealed class Response
        {
            public CommonErrorStatus.ResponseStatus Status;
            public IntPtr CapabilitiesPtr;
        }

        static readonly Dictionary<long, object> handles = new Dictionary<long, object>();
        static long nextHandle = 0;

        /// <summary>
        /// Makes a capture-capabilities response as the native library does when it answers, and
        /// returns its handle. Disposing the response frees it and its capabilities.
        /// </summary>
        public static IntPtr MakeCaptureCapabilitiesResponse(CommonErrorStatus.ResponseStatus status, bool camera, bool mic)
        {
            Capabilities capabilities = new Capabilities { Camera = camera, Mic = mic };
            Response response = new Response { Status = status, CapabilitiesPtr = Add(capabilities) };
            return Add(response);
        }

        /// <summary>True while the handle has been made and not yet disposed.</summary>
        public static bool IsLive(IntPtr handle)
        {
            return handles.ContainsKey(handle.ToInt64());
        }

        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self)
        {
            Response response = Get<Response>(self.Handle);
            handles.Remove(response.CapabilitiesPtr.ToInt64());
            handles.Remove(self.Handle.ToInt64());
        }

        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self)
        {
            return Get<Response>(self.Handle).Status;
        }

        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self)
        {
            return Get<Response>(self.Handle).CapabilitiesPtr;
        }

        internal static void ReadCapabilities(IntPtr handle, out bool camera, out bool mic)
        {
            Capabilities capabilities = Get<Capabilities>(handle);
            camera = capabilities.Camera;
            mic = capabilities.Mic;
        }

        static IntPtr Add(object entry)
        {
            nextHandle++;
            handles[nextHandle] = entry;
            return new IntPtr(nextHandle);
        }

        // A native library would crash on a bad handle; the stand-in throws instead.
        static T Get<T>(IntPtr handle) where T : class
        {
            object entry;
            if (!handles.TryGetValue(handle.ToInt64(), out entry) || !(entry is T))
            {
                throw new InvalidOperationException("VideoManager: no live " + typeof(T).Name + " at handle " + handle);
            }
            return (T)entry;
        }
    }
}
