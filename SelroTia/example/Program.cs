using System;
using SelroTia;

namespace Example
{
    /// <summary>
    /// Creates a GWCore, prints the first identifiers of each block and releases the engine.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            using (GWCore core = new GWCore())
            {
                Console.WriteLine("WK_CONTEXT = " + GWCore.WK_CONTEXT + ", WK_STATION = " + GWCore.WK_STATION);
                Console.WriteLine("WK_BASE_CONTEXT = " + GWCore.WK_BASE_CONTEXT + ", WK_PERIOD_FORWARD = " + GWCore.WK_PERIOD_FORWARD);
                Console.WriteLine("WK_GRAPHIC_CONTEXT = " + GWCore.WK_GRAPHIC_CONTEXT + ", WK_INTERPOLATION = " + GWCore.WK_INTERPOLATION);
                Console.WriteLine("WK_STRING_CONTEXT = " + GWCore.WK_STRING_CONTEXT + ", WK_STRING = " + GWCore.WK_STRING);
            }
        }
    }
}
