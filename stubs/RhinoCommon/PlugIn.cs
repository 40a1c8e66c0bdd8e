// Stand-in for RhinoCommon's Rhino.PlugIns.PlugIn: loads a plug-in and enters its commands in the
// command table that RhinoApp.RunScript looks typed names up in.
using System;
using System.Collections.Generic;
using System.Reflection;
using Rhino.Commands;

namespace Rhino.PlugIns
{
    public abstract class PlugIn
    {
        /// <summary>The commands of every loaded plug-in, by EnglishName.</summary>
        internal static readonly Dictionary<string, Command> CommandTable = new Dictionary<string, Command>();

        /// <summary>
        /// Loads the assembly at path, creates its PlugIn class and one instance of each public,
        /// non-abstract Command class, and enters each command under its EnglishName.
        /// </summary>
        public static PlugIn LoadPlugIn(string path)
        {
            Assembly assembly = Assembly.LoadFrom(path);
            PlugIn plugIn = null;
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (type.IsAbstract)
                    continue;
                if (typeof(PlugIn).IsAssignableFrom(type))
                    plugIn = (PlugIn)Activator.CreateInstance(type);
                else if (typeof(Command).IsAssignableFrom(type))
                {
                    Command command = (Command)Activator.CreateInstance(type);
                    CommandTable[command.EnglishName] = command;
                }
            }
            return plugIn;
        }
    }
}
