using System;
using System.Reflection;
using System.Reflection.Emit;
using SelroTia;
using Xunit;

public class GWCoreTests
{
    [Fact]
    public void EachInstanceOwnsAnEngineAndIdentifiersFollowTheirBlocks()
    {
        // Mono's FieldInfo.GetValue misreads pointer fields, so m_pCore is loaded by IL.
        DynamicMethod getCore = new DynamicMethod("getCore", typeof(IntPtr), new[] { typeof(GWCore) }, typeof(GWCore), true);
        ILGenerator il = getCore.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldfld, typeof(GWCore).GetField("m_pCore", BindingFlags.NonPublic | BindingFlags.Instance));
        il.Emit(OpCodes.Ret);
        Func<GWCore, IntPtr> core = (Func<GWCore, IntPtr>)getCore.CreateDelegate(typeof(Func<GWCore, IntPtr>));

        using (GWCore first = new GWCore())
        using (GWCore second = new GWCore())
        {
            Assert.NotEqual(IntPtr.Zero, core(first));
            Assert.NotEqual(core(first), core(second));
            // Disposed here and again by using: the engine is released once.
            first.Dispose();
        }

        // Fields are declared block by block, each block led by its *_CONTEXT.
        uint context = 0;
        foreach (FieldInfo field in typeof(GWCore).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            if (!field.Name.StartsWith("WK_"))
                continue;
            uint value = (uint)field.GetValue(null);
            if (field.Name.EndsWith("_CONTEXT"))
            {
                Assert.Equal(0u, value % 4096);
                context = value;
            }
            else
            {
                Assert.InRange(value, context + 16, context + 4095);
                Assert.Equal(0u, (value - context) % 16);
            }
        }
        Assert.Equal(20496u, GWCore.WK_STRING);
    }
}
