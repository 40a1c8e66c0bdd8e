// Stand-in for the Rhino program, the host's part and no more: loads the plug-in (the path given as
// the argument, else the Plugin.rhp that the build put beside this program), then hands each line
// typed at the command prompt to RhinoApp.RunScript until the input ends.
using System;
using System.IO;

string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Plugin.rhp");
Rhino.PlugIns.PlugIn.LoadPlugIn(path);
while (true)
{
    Console.Write("Command: ");
    string line = Console.ReadLine();
    if (line == null)
        break;
    Rhino.RhinoApp.RunScript(line, true);
}
