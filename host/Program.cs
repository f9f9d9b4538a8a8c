// The start: does Unity's part and no more. It creates the boot objects, registers the scene builders,
// runs the player loop and reads the device commands from standard input.
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var start = new Start();
            start.Boot(args.Length > 0 ? args[0] : null);
            start.Run(Console.In);
            return 0;
        }
    }
}
