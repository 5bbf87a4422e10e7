/*
 * Entry point that starts the WPF App only when exactly one argument is given; any other count
 * exits without doing anything.
 */
using System;

namespace Torritix.CommandPowerManager.BatteryExtender.Util
{
    /// <summary>
    /// This class provides the command line entry point of the utility.
    /// </summary>
    public sealed class RunExe
    {
        #region Exec-CommandLine
        /// <summary>
        ///    Executable main method.
        /// </summary>
        /// <param name="args">
        ///    Command line arguments.
        /// </param>
        [STAThreadAttribute]
        public static void Main(string[] args)
        {
            // Check to see what command was given.
            // Only do something if exactly one command was given.
            if (args.Length == 1)
            {
                var command = args[0];

                // Beginning of actual functional parts
                var app = new App(command);
                // Needs the STA thread that the attribute on Main provides, and blocks until the
                // app shuts down. OnStartup shuts it down at once for every command except the two
                // notice commands.
                app.Run();
            }
        }
        #endregion Exec-CommandLine
    }
}
