/*
 * Builds the scenes and data first, then runs the runtime over console input and output.
 */
using System;
using UnityEngine.StandIn;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Boot();
            Runtime.Run(Console.In, Console.Out);
            return 0;
        }
    }
}
