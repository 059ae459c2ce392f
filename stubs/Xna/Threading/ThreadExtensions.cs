// Stand-in for XNA Framework 3.1 (System.Threading on Xbox 360): Thread.SetProcessorAffinity, the Xbox-only call that
// pins a thread to hardware threads; an extension method that does nothing here.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads) { }
    }
}
