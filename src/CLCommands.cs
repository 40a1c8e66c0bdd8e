/*
 * Registers Rhino commands that each store a Python script as encrypted, Base64-encoded text in
 * the assembly's "ScriptCode" resources, under a key equal to the command's English name. On the
 * first run a command loads that text, decrypts it with its own private DecryptString (AES in CBC
 * mode, with a 128-bit key and IV both taken from a fixed Guid), and compiles it into a
 * PythonScript kept in two instance fields. Later runs go straight to execution with the cached
 * compiled code, after pointing the script at the active document and setting __name__. The
 * fourteen classes differ only in command name, resource key and Guid, so a change to the loading
 * or running logic has to be repeated in every one of them.
 */
using System;
using System.IO;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using System.Resources;

  /// <summary>
  /// The CLK command. The ScriptRunner style is the RhinoCommon marker for commands that run
  /// scripts, and the string returned by EnglishName doubles as the resource key read in
  /// RunCommand.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLK : Command
  {
    /// <summary>
    /// Created in the same first-run block as m_compiledCode and reused on later runs; it stays
    /// null until a load has reached PythonScript.Create.
    /// </summary>
    PythonScript m_script;
    /// <summary>
    /// Cache for the compiled script. While it is null, RunCommand reloads, decrypts and recompiles
    /// the resource, so a compile that returned null is retried on the next run.
    /// </summary>
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLK"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      // Called on every invocation, ahead of the cache check, so it runs even when the compiled
      // code is already cached.
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        // ResourceManager looks for a manifest resource whose base name is "ScriptCode" in this
        // assembly; if none exists, GetString throws MissingManifestResourceException.
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        // GetString returns null when no entry is named "CLK"; DecryptString then throws
        // ArgumentNullException instead of the method reaching the failure message below.
        string scriptCode = resourceManager.GetString("CLK");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      // Only a null from Compile leads here; exceptions from the resource lookup, Base64 decoding
      // or decryption propagate out of RunCommand instead.
      if (null == m_compiledCode)
      {
        RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
        return Result.Failure;
      }
      // Assigned on every run before Execute, so the script works on the document passed to this
      // call rather than the one current when it was compiled.
      m_script.ScriptContextDoc = doc;
      // Lets a script body guarded by if __name__ == "__main__" run, as it would when Python
      // starts the file directly.
      m_script.SetVariable("__name__", "__main__");
      m_compiledCode.Execute(m_script);
      // Success is returned whenever Execute returns; no result from the script is examined.
      return Result.Success;
    }
    /// <summary>
    /// Turns the stored text back into script source: Base64 to bytes, AES-CBC decryption with
    /// PKCS7 padding, then UTF-8 decoding. Null input throws ArgumentNullException and an empty
    /// string returns empty before any crypto object is created. Malformed Base64 throws
    /// FormatException, and a wrong key or damaged data usually shows up as a
    /// CryptographicException from the padding check.
    /// </summary>
    private string DecryptString(string text)
    {
      if (text == null)
        throw new ArgumentNullException("text");
      if (text.Length == 0)
        return string.Empty;
      // CBC decryption needs whole 16-byte blocks. For example, a 44-character Base64 string gives
      // 32 bytes, which is two blocks.
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // This command's own key material; changing the literal makes the stored resource
      // undecryptable unless the resource is re-encrypted with the new value.
      Guid guid = new Guid("5bce9e0b-62c0-dc1f-3f11-cf5f6c240fe9");
      // Guid.ToByteArray yields exactly 16 bytes, matching KeySize 128. Its first three groups
      // come out byte-reversed, so the key is not the hex digits in the order they are written.
      rij.Key = guid.ToByteArray();
      // The same 16 bytes serve as the IV, matching BlockSize 128; decryption only succeeds with
      // the IV that was used to encrypt.
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      // PKCS7 strips 1 to 16 trailing bytes, so 32 ciphertext bytes yield between 16 and 31
      // plaintext bytes.
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      // Decrypts the whole buffer in one call and removes the padding at the end.
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLJJ command, following the same load, decrypt, compile and run sequence, with resource
  /// key "CLJJ" and a Guid of its own.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLJJ : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLJJ"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        // The literal must equal EnglishName's value; renaming the command without renaming the
        // resource entry makes GetString return null.
        string scriptCode = resourceManager.GetString("CLJJ");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
      {
        RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
        return Result.Failure;
      }
      m_script.ScriptContextDoc = doc;
      // Reassigned on each run because the same m_script object is reused, rather than set once
      // when it was created.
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
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // Specific to CLJJ; text encrypted with another command's Guid will not decrypt with it.
      Guid guid = new Guid("5f22d96f-cded-80bd-586c-2bddc1979b90");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLJ command, built the same way, reading and decrypting the resource entry "CLJ".
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLJ : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLJ"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLJ");
        // Decryption happens only on a cache miss, so the plain source lives here only briefly and
        // is not kept in a field.
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
      {
        // The {0} placeholder is filled with EnglishName, so the message names "CLJ".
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
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLJ's key material, distinct from the other commands' Guids.
      Guid guid = new Guid("5b4bf79f-2c13-af29-5df4-788ac22288b2");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLII command; only its name, resource key and Guid differ from the other commands here.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLII : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLII"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLII");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
      {
        RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
        return Result.Failure;
      }
      m_script.ScriptContextDoc = doc;
      // Executed after ScriptContextDoc is set; setting the document after Execute would leave the
      // script with the previous run's document.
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
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLII's key material; Key and IV below both come from it.
      Guid guid = new Guid("237cbe64-f364-de67-bb3c-b5c3958a03b5");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLI command, loaded from the resource entry "CLI" and decrypted with its own Guid.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLI : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLI"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      // A non-null m_compiledCode means m_script was assigned in the same block, so the calls
      // after the null check are made on a live script object.
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLI");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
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
      // An empty resource string comes back as empty source, which then goes to Compile.
      if (text.Length == 0)
        return string.Empty;
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLI's key material; the resource entry "CLI" must have been encrypted with it.
      Guid guid = new Guid("337959e7-ff41-5737-eaa7-6e814db0170e");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLHH command, following the same per-instance caching of its compiled script.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLHH : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLHH"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        // Reads the entry "CLHH" as a string; the resource has to be stored as text, since the
        // decryptor expects Base64 characters.
        string scriptCode = resourceManager.GetString("CLHH");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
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
      // Throws before the Base64 step, so a missing resource entry is reported as a null argument
      // named "text".
      if (text == null)
        throw new ArgumentNullException("text");
      if (text.Length == 0)
        return string.Empty;
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLHH's key material.
      Guid guid = new Guid("43fe40e5-d3ee-e847-fa13-1edd28e10bce");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLH command, with resource key "CLH" and a Guid of its own.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLH : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLH"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLH");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
      {
        // Written to the Rhino command line; the command then returns Failure without running
        // anything.
        RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
        return Result.Failure;
      }
      m_script.ScriptContextDoc = doc;
      // Gives CLH's script the main-module name on each run.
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
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLH's key material; both Key and IV are derived from it.
      Guid guid = new Guid("7dcaa81d-39ee-3543-dbe5-d377bc48c00c");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLGG command; its loading, caching and execution mirror the CLK command.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLGG : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLGG"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLGG");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        // Compile is handed the decrypted text directly; compile errors are not reported
        // separately from a null result.
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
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
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLGG's key material.
      Guid guid = new Guid("6cada811-46fc-8962-ef48-0d0d59d38e28");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      // The plaintext must have been UTF-8 encoded before encryption; bytes in another encoding
      // decode to different characters.
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLG command, reading the resource entry "CLG".
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLG : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLG"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLG");
        // Replaces the Base64 text with decrypted source in the same variable before it is
        // compiled.
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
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
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLG's key material, distinct from CLGG's.
      Guid guid = new Guid("b00d2b1d-686c-b626-d409-d59b9d1c019f");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLFF command; the same structure with its own name and Guid.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLFF : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLFF"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      // Once the compiled code is cached, later runs skip the resource lookup and decryption
      // entirely.
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLFF");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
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
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLFF's key material.
      Guid guid = new Guid("ea5993ba-75b7-e85f-54d8-b719018fbcbe");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLF command, built from the resource entry "CLF".
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLF : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLF"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLF");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
      {
        RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
        return Result.Failure;
      }
      m_script.ScriptContextDoc = doc;
      m_script.SetVariable("__name__", "__main__");
      // Runs the cached code against m_script, the same object that compiled it.
      m_compiledCode.Execute(m_script);
      return Result.Success;
    }
    private string DecryptString(string text)
    {
      if (text == null)
        throw new ArgumentNullException("text");
      if (text.Length == 0)
        return string.Empty;
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLF's key material.
      Guid guid = new Guid("19f3ad56-c646-987f-1fb6-23cfc9acf588");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLEE command, with its own resource entry and Guid.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLEE : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLEE"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLEE");
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
      {
        RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
        return Result.Failure;
      }
      m_script.ScriptContextDoc = doc;
      m_script.SetVariable("__name__", "__main__");
      // Exceptions raised by the script pass out of Execute and RunCommand, so Success is only
      // reached when the script completes.
      m_compiledCode.Execute(m_script);
      return Result.Success;
    }
    private string DecryptString(string text)
    {
      if (text == null)
        throw new ArgumentNullException("text");
      if (text.Length == 0)
        return string.Empty;
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLEE's key material.
      Guid guid = new Guid("ff3503a9-9ecc-69e5-bdab-d998cad47954");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLE command, reading the resource entry "CLE".
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLE : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLE"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLE");
        // DecryptString is private to this class, so CLE always decrypts with its own Guid rather
        // than another command's.
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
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
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLE's key material.
      Guid guid = new Guid("27309df7-223e-50c7-96b9-89d2296b9c4c");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
  
  /// <summary>
  /// The CLDD command, the last of the commands here, using the same load-once, run-many sequence.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_CLDD : Command
  {
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName { get { return "CLDD"; } }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        ResourceManager resourceManager = new ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string scriptCode = resourceManager.GetString("CLDD");
        // An exception here leaves m_compiledCode null, so the next run of CLDD tries the load
        // again from the start.
        scriptCode = DecryptString(scriptCode);
        
        m_script = PythonScript.Create();
        m_compiledCode = m_script.Compile(scriptCode);
      }
      if (null == m_compiledCode)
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
      byte[] data = System.Convert.FromBase64String(text);
      var rij = new System.Security.Cryptography.RijndaelManaged();
      rij.KeySize = 128;
      rij.BlockSize = 128;
      // CLDD's key material, which the resource entry "CLDD" must have been encrypted with.
      Guid guid = new Guid("55ce2ee0-54ae-7a70-9834-6383d8d6bd4a");
      rij.Key = guid.ToByteArray();
      rij.IV = guid.ToByteArray();
      rij.Mode = System.Security.Cryptography.CipherMode.CBC;
      rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var trans = rij.CreateDecryptor();
      byte[] final = trans.TransformFinalBlock(data, 0, data.Length);
      return System.Text.Encoding.UTF8.GetString(final);
    }
  }
