// Stand-in for RhinoCommon's Rhino.Commands: the command base class and the values around it.
using System;

namespace Rhino.Commands
{
    public abstract class Command
    {
        public abstract string EnglishName { get; }

        /// <summary>
        /// Internal too, so that RhinoApp.RunScript can run a command; a plug-in overrides it as protected.
        /// </summary>
        protected internal abstract Result RunCommand(RhinoDoc doc, RunMode mode);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandStyleAttribute : Attribute
    {
        public CommandStyleAttribute(Style styles) { }
    }

    public enum Style { ScriptRunner }

    public enum Result { Success, Failure }

    public enum RunMode { Interactive }
}
