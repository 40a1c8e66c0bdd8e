// Stand-in for RhinoCommon's Rhino.Runtime.PythonScript and PythonCompiledCode: Python is handed to
// the IronPython package.
using System.Collections.Generic;
using System.Reflection;
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace Rhino.Runtime
{
    public class PythonScript
    {
        /// <summary>Assemblies that every engine created afterwards loads, so that scripts can import them.</summary>
        internal static readonly List<Assembly> RuntimeAssemblies = new List<Assembly>();

        private readonly ScriptEngine m_engine = Python.CreateEngine();
        private readonly ScriptScope m_context;
        internal readonly ScriptScope Scope;

        private PythonScript()
        {
            foreach (Assembly assembly in RuntimeAssemblies)
                m_engine.Runtime.LoadAssembly(assembly);
            m_context = Python.CreateModule(m_engine, "scriptcontext");
            Scope = m_engine.CreateScope();
        }

        public static PythonScript Create()
        {
            return new PythonScript();
        }

        public static void AddRuntimeAssembly(Assembly assembly)
        {
            RuntimeAssemblies.Add(assembly);
        }

        /// <summary>The document that the script sees as scriptcontext.doc.</summary>
        public RhinoDoc ScriptContextDoc
        {
            set { m_context.SetVariable("doc", value); }
        }

        public void SetVariable(string name, object value)
        {
            Scope.SetVariable(name, value);
        }

        /// <summary>Prints the error and returns null when the code does not compile.</summary>
        public PythonCompiledCode Compile(string script)
        {
            // Statements, not File or AutoDetect, so that the script sees the __name__ that SetVariable set.
            ScriptSource source = m_engine.CreateScriptSourceFromString(script, SourceCodeKind.Statements);
            try
            {
                return new PythonCompiledCode(source.Compile());
            }
            catch (SyntaxErrorException e)
            {
                RhinoApp.WriteLine("{0} (line {1})", e.Message, e.Line);
                return null;
            }
        }
    }

    public class PythonCompiledCode
    {
        private readonly CompiledCode m_code;

        internal PythonCompiledCode(CompiledCode code)
        {
            m_code = code;
        }

        public void Execute(PythonScript script)
        {
            m_code.Execute(script.Scope);
        }
    }
}
