// Stand-in for RhinoCommon's Rhino.RhinoApp: the console takes the place of Rhino's command line.
using System;
using Rhino.Commands;
using Rhino.PlugIns;

namespace Rhino
{
    public static class RhinoApp
    {
        public static void WriteLine(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        /// <summary>
        /// Runs each command name in script against the active document, as if typed at the
        /// command prompt, and returns whether every command succeeded. This console shows all
        /// output, so echo changes nothing.
        /// </summary>
        public static bool RunScript(string script, bool echo)
        {
            bool success = true;
            foreach (string name in script.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!PlugIn.CommandTable.TryGetValue(name, out Command command))
                {
                    WriteLine("Unknown command: {0}", name);
                    success = false;
                    continue;
                }
                try
                {
                    success &= command.RunCommand(RhinoDoc.ActiveDoc, RunMode.Interactive) == Result.Success;
                }
                catch (Exception e)
                {
                    WriteLine("Command {0} failed: {1}: {2}", command.EnglishName, e.GetType().Name, e.Message);
                    success = false;
                }
            }
            return success;
        }
    }
}
