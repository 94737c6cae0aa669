/*
 * Parses the arguments, and on failure prints the message to standard error and returns 2.
 * Otherwise it starts the host and feeds each input line to a Shell until input ends or Run
 * returns false.
 */
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Options options;
            try { options = Options.Parse(args); }
            catch (Exception ex) { Console.Error.WriteLine(ex.Message); return 2; }
            Host.Start(options);
            var shell = new Shell();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!shell.Run(line)) break;
            }
            // "exit" is printed only when the engine recorded an exit request, whichever way the
            // loop ended.
            if (Engine.ExitRequested) Console.WriteLine("exit");
            return 0;
        }
    }
}
