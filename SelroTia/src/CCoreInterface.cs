using System.Runtime.CompilerServices; 
using Microsoft.VisualC; 

/// <summary>
/// The native engine behind GWCore. Its fields live in native code; managed code holds it only
/// through a pointer from NativeMethods._InitCore.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.MiscellaneousBits(64)]
[Microsoft.VisualC.DebugInfoInPDB]
internal struct CCoreInterface
{
}
