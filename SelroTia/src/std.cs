/*
 * Declares two internal structs marked as native C++ classes, each with a static Assign that
 * passes a pair of pointers straight to NativeMethods for the native side to carry out the
 * assignment.
 */
using System.Runtime.CompilerServices; 
using Microsoft.VisualC; 

[System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.MiscellaneousBits(64)]
[Microsoft.VisualC.DebugInfoInPDB]
internal struct NativeComparer
{
    /// <summary>
    /// SpecialName flags this method as special to compilers and tools, not as an ordinary named
    /// method.
    /// </summary>
    [SpecialName]
    public unsafe static void Assign(NativeComparer* left, NativeComparer* right)
    {
        NativeMethods.AssignComparer(left, right);
    }
}

[System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.MiscellaneousBits(64)]
[Microsoft.VisualC.DebugInfoInPDB]
internal struct NativeSwapper
{
    [SpecialName]
    public unsafe static void Assign(NativeSwapper* left, NativeSwapper* right)
    {
        NativeMethods.AssignSwapper(left, right);
    }
}
