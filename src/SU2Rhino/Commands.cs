/*
 * Registers three Rhino script-runner commands that each run an embedded Python script against the
 * active document. On a command's first run, its code reads a Base64 string from the assembly's
 * "ScriptCode" resources under the command's English name, decrypts it with AES, and compiles it.
 * The compiled code is cached in instance fields and reused on later runs.
 * `CompilerPlugin.LoadLibraries` is called before every run. The three classes share the same flow
 * and differ only in the command name and the GUID used as the key.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.DocObjects;

namespace SU2Rhino
{
  /// <summary>
  /// ScriptRunner style lets the Python code it runs act on the document the way a scripted macro
  /// would.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_SU1Style : Command
  {
    /// <summary>
    /// Created together with `m_compiledCode` and reused for every later run of this command
    /// instance.
    /// </summary>
    private Rhino.Runtime.PythonScript m_script;
    /// <summary>
    /// Stays null until a compile succeeds, so a run after a failed compile retrieves and compiles
    /// the script again.
    /// </summary>
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;
    public override string EnglishName { get { return "SU1Style"; } }
    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      // Runs on every invocation, before the cache check, so the libraries are in place even when
      // cached code is reused.
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        // The resource key is the command name, so renaming `EnglishName` without renaming the
        // resource breaks lookup.
        string str = resourceManager.GetString(EnglishName);
        // A missing resource gives null here, and DecryptString throws on null, so the message
        // below is not reached in that case.
        str = DecryptString(str);
        m_script = Rhino.Runtime.PythonScript.Create();
        m_compiledCode = m_script.Compile(str);
      }
      // Reached when Compile yields null, for example because the decrypted text does not compile.
      if (null == m_compiledCode)
      {
        RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
        return Result.Failure;
      }
      // Set on every run because each invocation may pass a different document.
      m_script.ScriptContextDoc = doc;
      // Makes a script's `if __name__ == "__main__":` block run, as it would if the script were
      // launched directly.
      m_script.SetVariable("__name__", "__main__");
      m_compiledCode.Execute(m_script);
      return Result.Success;
    }
    /// <summary>
    /// An empty resource string decrypts to an empty script. Malformed Base64 makes
    /// `Convert.FromBase64String` throw, and a wrong key or padding makes the final transform
    /// throw.
    /// </summary>
    private string DecryptString(string text)
    {
      if (text == null)
        throw new ArgumentNullException("text");
      if (text.Length == 0)
        return String.Empty;

      // The decoded ciphertext must be a whole number of 16-byte blocks. For example, 44 Base64
      // characters with one '=' decode to 32 bytes, which is two blocks.
      byte[] encryptedBytes = Convert.FromBase64String(text);
      var aesAlg = new System.Security.Cryptography.RijndaelManaged();
      aesAlg.KeySize = 128;
      aesAlg.BlockSize = 128;
      Guid id = new Guid("7301a8b5-2b71-db77-4428-d97bd19d6fef");
      // `Guid.ToByteArray` yields exactly 16 bytes, which matches the 128-bit key size set above.
      aesAlg.Key = id.ToByteArray();
      // The IV is the same 16 bytes as the key, so it must match whatever was used when the
      // resource was encrypted.
      aesAlg.IV = id.ToByteArray();
      aesAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
      aesAlg.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var decryptor = aesAlg.CreateDecryptor();
      // PKCS7 removes 1 to 16 trailing pad bytes, so a 32-byte input yields at most 31 bytes of
      // UTF-8 text.
      var decrypted = decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
      return System.Text.Encoding.UTF8.GetString(decrypted);
    }
  }
  
  /// <summary>
  /// Same flow as `Command_SU1Style`, with its own resource name and key.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_SU45Shadow1 : Command
  {
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;
    public override string EnglishName { get { return "SU45Shadow1"; } }
    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string str = resourceManager.GetString(EnglishName);
        str = DecryptString(str);
        m_script = Rhino.Runtime.PythonScript.Create();
        m_compiledCode = m_script.Compile(str);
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
        return String.Empty;

      byte[] encryptedBytes = Convert.FromBase64String(text);
      var aesAlg = new System.Security.Cryptography.RijndaelManaged();
      aesAlg.KeySize = 128;
      aesAlg.BlockSize = 128;
      // The key must match the one used to encrypt the SU45Shadow1 resource, or decryption fails.
      Guid id = new Guid("8774babd-9b85-0b00-b7ea-359cda89148f");
      aesAlg.Key = id.ToByteArray();
      aesAlg.IV = id.ToByteArray();
      aesAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
      aesAlg.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var decryptor = aesAlg.CreateDecryptor();
      var decrypted = decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
      return System.Text.Encoding.UTF8.GetString(decrypted);
    }
  }
  
  /// <summary>
  /// Same flow again. Its cache is separate from the other commands' caches.
  /// </summary>
  [CommandStyle(Style.ScriptRunner)]
  public class Command_SU45Shadow2 : Command
  {
    private Rhino.Runtime.PythonScript m_script;
    private Rhino.Runtime.PythonCompiledCode m_compiledCode;
    public override string EnglishName { get { return "SU45Shadow2"; } }
    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      CompilerPlugin.LoadLibraries();
      if (null == m_compiledCode)
      {
        System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
        string str = resourceManager.GetString(EnglishName);
        str = DecryptString(str);
        m_script = Rhino.Runtime.PythonScript.Create();
        m_compiledCode = m_script.Compile(str);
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
        return String.Empty;

      byte[] encryptedBytes = Convert.FromBase64String(text);
      var aesAlg = new System.Security.Cryptography.RijndaelManaged();
      aesAlg.KeySize = 128;
      aesAlg.BlockSize = 128;
      // The key must match the one used to encrypt the SU45Shadow2 resource, or decryption fails.
      Guid id = new Guid("6eae8332-baa5-2f4c-68ef-9c9877a333e2");
      aesAlg.Key = id.ToByteArray();
      aesAlg.IV = id.ToByteArray();
      aesAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
      aesAlg.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      var decryptor = aesAlg.CreateDecryptor();
      var decrypted = decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
      return System.Text.Encoding.UTF8.GetString(decrypted);
    }
  }
}
