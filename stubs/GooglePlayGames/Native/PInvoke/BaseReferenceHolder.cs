// Stand-in for the games services wrapper's base for objects that own a native handle.
using System;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class BaseReferenceHolder : IDisposable
    {
        HandleRef selfPointer;
        bool disposed = false;

        protected BaseReferenceHolder(IntPtr pointer)
        {
            selfPointer = new HandleRef(this, pointer);
        }

        protected HandleRef SelfPtr()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            return selfPointer;
        }

        protected abstract void CallDispose(HandleRef selfPointer);

        // Frees the native handle once; later calls do nothing.
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            try
            {
                CallDispose(SelfPtr());
            }
            finally
            {
                disposed = true;
                selfPointer = new HandleRef(this, IntPtr.Zero);
            }
        }
    }
}
