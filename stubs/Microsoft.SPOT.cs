// Stand-in for the board firmware's Microsoft.SPOT library: Debug.Print writes to standard output.
using System;

namespace Microsoft.SPOT
{
    public static class Debug
    {
        public static void Print(string text)
        {
            Console.WriteLine(text);
        }
    }
}
