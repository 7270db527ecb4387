// Stand-in for SelroTia's native engine, which is not part of the project: it allocates, frees and
// copies the native objects in unmanaged memory and does no engine work.
using System.Runtime.InteropServices;

internal static class NativeMethods
{
    /// <summary>
    /// Each call returns a new zeroed engine, owned by the caller until _KillCore.
    /// </summary>
    public unsafe static CCoreInterface* _InitCore()
    {
        CCoreInterface* core = (CCoreInterface*)Marshal.AllocHGlobal(sizeof(CCoreInterface));
        *core = new CCoreInterface();
        return core;
    }

    public unsafe static void _KillCore(CCoreInterface* core)
    {
        Marshal.FreeHGlobal((System.IntPtr)core);
    }

    public unsafe static void AssignComparer(NativeComparer* left, NativeComparer* right)
    {
        *left = *right;
    }

    public unsafe static void AssignSwapper(NativeSwapper* left, NativeSwapper* right)
    {
        *left = *right;
    }
}
