/*
 * Registers thirteen Rhino commands. Each one runs a Python script stored encrypted in the
 * assembly's ScriptCode resources. Every class follows the same path, and the classes differ only
 * in the command name, the resource key and the GUID literal used as key material. On its first
 * run a command reads its resource string, decrypts it from Base64 AES-CBC text, and compiles it
 * into a Python engine it keeps. Each run, including the first, points that engine at the active
 * document and executes the cached compiled code. Each class keeps its own two fields, so compiled
 * scripts are cached per command instance.
 */
using System;
using System.IO;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI;

/// <summary>
/// The Command base class makes this a Rhino command. The ScriptRunner style lets the Python it
/// executes issue Rhino command scripts while the command is active.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUCAD : Command
{
    /// <summary>
    /// Python engine holding the script's variables and document context. It is created together
    /// with the compiled code and reused on later runs.
    /// </summary>
    private Rhino.Runtime.PythonScript m_script;
    /// <summary>
    /// Cached compiled script. Null means it has not been built yet or the last compile gave null,
    /// and RunCommand checks only this field before rebuilding.
    /// </summary>
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    /// <summary>
    /// Text typed at the command line. The resource key below is a separate literal with the same
    /// text, so renaming one leaves the other unchanged.
    /// </summary>
    public override string EnglishName => "SUCAD";

    /// <summary>
    /// Builds the compiled script lazily on the first successful run, then executes the cached code
    /// against the document passed in. The mode argument is not read.
    /// </summary>
    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        // Called on every run before the cache check, so it runs even when compiled code already
        // exists.
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            // Reads the resource set named ScriptCode embedded in this assembly. If that set is
            // absent, the lookup throws instead of returning a string.
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            // A missing key yields null. DecryptString rejects null with ArgumentNullException, so
            // that case ends the command by exception rather than reaching the failure message
            // below.
            string scriptCode = rm.GetString("SUCAD");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            // m_script is assigned before compiling. If Compile yields null, m_compiledCode stays
            // null and the next run rebuilds both fields from the resource.
            m_compiledCode = m_script.Compile(scriptCode);
        }
        // Reached only when Compile gave null. Base64 and decryption errors surface earlier as
        // exceptions.
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        // Set on every run, not just the first, so the cached script works on the document of this
        // invocation.
        m_script.ScriptContextDoc = doc;
        // Makes a guarded if __name__ == '__main__' block in the script run, as it would when
        // launched directly.
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);
        // Success is returned whenever Execute returns without throwing. The script's own outcome
        // is not inspected.
        return Result.Success;
    }
    /// <summary>
    /// Turns Base64 ciphertext back into script text. Null throws, and empty input returns an empty
    /// string before any cipher is created.
    /// </summary>
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        // Throws FormatException for invalid Base64. Length example: 32 ciphertext bytes encode to
        // 44 characters, since each 3 bytes take 4 characters and the last group is padded.
        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        // A 128-bit key and 128-bit block make Rijndael equal to AES-128. Guid.ToByteArray gives
        // exactly 16 bytes, which matches KeySize.
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        var guid = new Guid("a53c12e4-d6bf-c557-58ff-2ca4ff7549d8");
        // Key and IV both take the same 16 bytes. ToByteArray writes the first three GUID groups
        // little-endian, so the byte order differs from the order of the literal's text.
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        // CBC needs a ciphertext length that is a multiple of 16. PKCS7 appends 1 to 16 bytes, so
        // a 20-byte script is stored as 32 bytes ending in twelve bytes of value 12.
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        // Decrypts every block and strips the padding in one call. A length that is not a multiple
        // of 16, or bad padding from wrong key bytes, throws CryptographicException out through
        // RunCommand.
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        // Decoded as UTF-8, so the resource must hold UTF-8 script text once decrypted.
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Runs the script stored under the key SUUV through the same load, decrypt, compile and execute
/// chain, with its own GUID-derived key.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUUV : Command
{
    private Rhino.Runtime.PythonScript m_script;
    /// <summary>
    /// Stays null until a compile succeeds, so a failed compile is retried on the next SUUV run.
    /// </summary>
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUUV";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            // Must match a key in ScriptCode. A mismatch makes GetString return null and
            // DecryptString throw.
            string scriptCode = rm.GetString("SUUV");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        // Refreshed per run so the kept engine targets the current document.
        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // Key and IV source for this class alone. The SUUV resource has to be encrypted with
        // exactly these bytes and settings.
        var guid = new Guid("b1ec6b65-ddad-5bcf-38c9-6c8de09d8f86");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Command wrapper for the SUWhite script, with its own cached engine and compiled code.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUWhite : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUWhite";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        // Setup happens here rather than in a constructor, so the resource is read and decrypted
        // only when the command is first used.
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            string scriptCode = rm.GetString("SUWhite");
            scriptCode = DecryptString(scriptCode);
            // A fresh engine is created on every rebuild attempt, replacing any engine from an
            // earlier failed attempt.
            m_script = Rhino.Runtime.PythonScript.Create();
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    /// <summary>
    /// Same decryptor as the other classes apart from the GUID literal. Null input throws and empty
    /// input returns empty.
    /// </summary>
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // Key material specific to SUWhite. The resource must have been encrypted with this value
        // in CBC mode with PKCS7 padding.
        var guid = new Guid("dc6c8102-c329-07ad-246c-1830d11a4c32");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Executes the SUColorWireFrame script. Its fields are separate from the other commands', so it
/// caches independently.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUColorWireFrame : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUColorWireFrame";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        // True on the first run or after a null compile result, and then the whole
        // resource-to-compiled-code chain runs again.
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            string scriptCode = rm.GetString("SUColorWireFrame");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        m_script.ScriptContextDoc = doc;
        // Reapplied each run because the same engine, and any variables the script left in it,
        // persist between runs.
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // This command's own GUID. Its 16 bytes feed both Key and IV below.
        var guid = new Guid("73306b83-feee-e39a-9d67-7368899946cd");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        // A new decryptor is built per call. The call happens at most once per successful cache
        // fill.
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Runs the SUAO script via the same lazy compile and per-run execute sequence.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUAO : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUAO";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        // Precedes the cache check so it runs on every SUAO invocation.
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            string scriptCode = rm.GetString("SUAO");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            // Compiles the decrypted text. A null result leaves the cache empty and triggers the
            // failure message below.
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        // Exceptions raised by the script propagate out of RunCommand, since nothing here catches
        // them.
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        // Both sizes are set to 128 bits, so Key and IV must each be 16 bytes, which is what the
        // GUID supplies.
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // SUAO-specific key material used for both Key and IV.
        var guid = new Guid("77bcf8d7-3576-d747-6cc4-5bae0fee8658");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Command that executes the SUCon script from the embedded resources.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUCon : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUCon";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            // Reads the SUCon entry. Null here surfaces as ArgumentNullException from
            // DecryptString.
            string scriptCode = rm.GetString("SUCon");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            m_compiledCode = m_script.Compile(scriptCode);
        }
        // Only a null compile result leads here. The command then reports the failure and returns
        // Failure without executing anything.
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // This class's GUID literal, distinct from every other command's.
        var guid = new Guid("9c5bde4b-17af-adc5-831a-8581e3255c31");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        // Padding removal depends on this mode. With 48 ciphertext bytes, the script is 32 to 47
        // bytes long.
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Executes the SUClassic script, caching its compiled code after the first successful build.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUClassic : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUClassic";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            string scriptCode = rm.GetString("SUClassic");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            // On success both fields are non-null from here on, and later runs skip this block.
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        // Runs in the engine prepared above, with the document and __name__ already set.
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // Key and IV bytes for SUClassic only.
        var guid = new Guid("f46630a7-b91c-d1cf-4bcf-f11753ba7264");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Wrapper for the SUOfflinePackage script, following the same sequence as the other commands.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUOfflinePackage : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUOfflinePackage";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            // Resource key text equals EnglishName, and the failure message below uses
            // EnglishName.
            string scriptCode = rm.GetString("SUOfflinePackage");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        // Execution happens synchronously inside the command call, so RunCommand returns only
        // after the script finishes or throws.
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // GUID for SUOfflinePackage. Its ToByteArray result becomes both Key and IV.
        var guid = new Guid("7d5d0f66-ad61-2f5d-05c0-bc740d328ca6");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Runs the SUPackage script from the ScriptCode resources.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUPackage : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUPackage";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        // Skipped once compiled code is cached for this instance.
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            string scriptCode = rm.GetString("SUPackage");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        // The document is assigned before Execute so the script sees it as its context.
        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // SUPackage key material, used in the same AES-128 CBC setup.
        var guid = new Guid("947158bb-0f49-366f-08d3-87a1e00d6e20");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Executes the SUCleanstyle script through the shared lazy-compile pattern.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUCleanstyle : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUCleanstyle";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            string scriptCode = rm.GetString("SUCleanstyle");
            // Decryption runs before an engine exists. If it throws, neither field is assigned and
            // the next run starts over.
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);
        // Returned after any normal completion of Execute.
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // SUCleanstyle's GUID, which supplies a 16-byte Key and an identical IV.
        var guid = new Guid("0b3cfce2-d20b-64fd-cff5-3eb968e77042");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Command wrapper for the SUPush22 script.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUPush22 : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUPush22";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            string scriptCode = rm.GetString("SUPush22");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            // Replaces m_script even if an earlier failed attempt left one.
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        m_script.ScriptContextDoc = doc;
        // Same __name__ setting as the other commands, applied before each execution.
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // Key source for SUPush22 alone.
        var guid = new Guid("a52ffcb1-7817-c349-79f7-be4f1e850d3f");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Command wrapper for the SUPush12 script, cached separately from SUPush22.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUPush12 : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUPush12";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            // SUPush12 entry of the ScriptCode resources.
            string scriptCode = rm.GetString("SUPush12");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        // Executes the cached code. An exception from the script skips the Success return.
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // SUPush12-specific GUID for Key and IV.
        var guid = new Guid("5b6ff89e-73a3-5441-5d47-6fefca62987c");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}

/// <summary>
/// Runs the SUOpenfold script using the same load, decrypt, compile and execute order.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUOpenfold : Command
{
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;

    public override string EnglishName => "SUOpenfold";

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        CompilerPlugin.LoadLibraries();
        if (m_compiledCode == null)
        {
            var rm = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
            // Reads the SUOpenfold entry, which must be Base64 text of AES-CBC ciphertext.
            string scriptCode = rm.GetString("SUOpenfold");
            scriptCode = DecryptString(scriptCode);
            m_script = Rhino.Runtime.PythonScript.Create();
            m_compiledCode = m_script.Compile(scriptCode);
        }
        if (m_compiledCode == null)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        // Rebinds the engine to the active document on each invocation.
        m_script.ScriptContextDoc = doc;
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);
        return Result.Success;
    }
    private string DecryptString(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            return string.Empty;

        var data = Convert.FromBase64String(text);
        var crypto = new System.Security.Cryptography.RijndaelManaged();
        crypto.KeySize = 128;
        crypto.BlockSize = 128;
        // SUOpenfold key material. A plaintext of exactly 32 bytes gains a full 16-byte padding
        // block and is stored as 48 bytes.
        var guid = new Guid("89adcc58-11e1-f3dd-962f-4aecda6cc5fe");
        crypto.Key = guid.ToByteArray();
        crypto.IV = guid.ToByteArray();
        crypto.Mode = System.Security.Cryptography.CipherMode.CBC;
        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        var transform = crypto.CreateDecryptor();
        var clearBytes = transform.TransformFinalBlock(data, 0, data.Length);
        // Returns the UTF-8 script text that RunCommand hands to Compile.
        return System.Text.Encoding.UTF8.GetString(clearBytes);
    }
}
