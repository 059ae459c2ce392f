// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): not an XNA type. The IAsyncResult that the
// Guide's Begin* calls return; End* waits for it and takes its result.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    internal sealed class GuideAsyncResult : IAsyncResult
    {
        readonly AsyncCallback callback;
        readonly ManualResetEvent done = new ManualResetEvent(false);
        object result;

        internal GuideAsyncResult(AsyncCallback callback, object state)
        {
            this.callback = callback;
            AsyncState = state;
        }

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return done; } }
        public bool CompletedSynchronously { get; private set; }
        public bool IsCompleted { get; private set; }

        /// <summary>Stores the result, marks the call complete and invokes the callback (on the calling thread).</summary>
        internal void Complete(object value, bool synchronously)
        {
            result = value;
            CompletedSynchronously = synchronously;
            IsCompleted = true;
            done.Set();
            if (callback != null)
                callback(this);
        }

        internal static object End(IAsyncResult asyncResult)
        {
            GuideAsyncResult r = asyncResult as GuideAsyncResult;
            if (r == null)
                throw new ArgumentException("The IAsyncResult was not returned by this Begin call.", "asyncResult");
            r.done.WaitOne();
            return r.result;
        }
    }
}
