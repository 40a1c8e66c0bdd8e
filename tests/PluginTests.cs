/*
 * xUnit tests that load Plugin.rhp and check it through Rhino's command table. They check that
 * every Command subclass is registered under its English name, and that each command fails at a
 * missing ScriptCode.resources while registering Rhino's assembly with PythonScript only once.
 * They also check that the private DecryptString rejects input it cannot decrypt. Each test calls
 * Load first, so the table is filled before it is read.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.Runtime;
using Xunit;

public class PluginTests
{
    private static PlugIn Load()
    {
        // Resolving against AppContext.BaseDirectory keeps the path independent of the working
        // directory.
        return PlugIn.LoadPlugIn(Path.Combine(AppContext.BaseDirectory, "Plugin.rhp"));
    }

    [Fact]
    public void LoadingThePlugInRegistersItsClassAndEveryCommandUnderItsEnglishName()
    {
        PlugIn plugIn = Load();

        Assert.Equal("CompilerPlugin", plugIn.GetType().FullName);
        Type[] commandTypes = plugIn.GetType().Assembly.GetTypes().Where(t => typeof(Command).IsAssignableFrom(t)).ToArray();
        Assert.Equal(39, commandTypes.Length);
        foreach (Type type in commandTypes)
        {
            // Single fails if a command type is registered zero times or more than once.
            Command command = PlugIn.CommandTable.Values.Single(c => c.GetType() == type);
            Assert.Same(command, PlugIn.CommandTable[command.EnglishName]);
        }
    }

    [Fact]
    public void EachCommandLoadsTheLibrariesAndStopsAtItsMissingScriptResource()
    {
        Load();
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // Failure reports are expected on Console.Out, and the finally block restores the writer
        // even if a script throws.
        Console.SetOut(output);
        try
        {
            foreach (string name in PlugIn.CommandTable.Keys)
                Assert.False(RhinoApp.RunScript(name, true));
        }
        finally
        {
            Console.SetOut(console);
        }

        string[] reports = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        // The test expects one non-empty line per command, which Zip pairs with the names in key
        // order.
        Assert.Equal(PlugIn.CommandTable.Count, reports.Length);
        foreach ((string name, string report) in PlugIn.CommandTable.Keys.Zip(reports))
        {
            Assert.StartsWith($"Command {name} failed: MissingManifestResourceException:", report);
            Assert.Contains("\"ScriptCode.resources\"", report);
        }
        // Registered once, however many commands ran.
        Assert.Equal(new[] { typeof(RhinoApp).Assembly }, PythonScript.RuntimeAssemblies);
    }

    [Fact]
    public void DecryptStringRejectsWhatItCannotDecrypt()
    {
        Load();
        Command command = PlugIn.CommandTable["CLK"];
        MethodInfo decrypt = command.GetType().GetMethod("DecryptString", BindingFlags.NonPublic | BindingFlags.Instance);
        // DoNotWrapExceptions lets Assert.Throws see the method's own exception instead of a
        // TargetInvocationException.
        Func<string, object> call = text => decrypt.Invoke(command, BindingFlags.DoNotWrapExceptions, null, new object[] { text }, null);

        Assert.Throws<ArgumentNullException>(() => call(null));
        Assert.Equal(string.Empty, call(string.Empty));
        Assert.Throws<FormatException>(() => call("not Base64!"));
        // Sixteen bytes are valid Base64, so this reaches the decryption step rather than the
        // format check.
        Assert.Throws<CryptographicException>(() => call(Convert.ToBase64String(new byte[16])));
    }
}
