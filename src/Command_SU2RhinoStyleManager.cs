/// <summary>
/// Rhino command whose body is Python source decrypted from an embedded resource. The first
/// successful run compiles the source and caches both the script engine and the compiled code in
/// fields. Later runs skip straight to setting the document and executing.
/// </summary>
[Rhino.Commands.CommandStyle(Rhino.Commands.Style.ScriptRunner)]
public class Command_SU2RhinoStyleManager : Rhino.Commands.Command
{
  private Rhino.Runtime.PythonScript m_script;
  private Rhino.Runtime.PythonCompiledCode m_compiledCode;

  public override string EnglishName
  {
    get { return "SU2RhinoStyleManager"; }
  }

  protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    CompilerPlugin.LoadLibraries();

    // One time script initialization
    if (null == m_compiledCode)
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
      // For a missing key GetString returns null, and DecryptString then throws
      // ArgumentNullException, so that case never reaches the failure message below.
      string scriptCode = resources.GetString("SU2RhinoStyleManager");
      scriptCode = DecryptString(scriptCode);
      m_script = Rhino.Runtime.PythonScript.Create();
      m_compiledCode = m_script.Compile(scriptCode);
    }

    if (null == m_compiledCode)
    {
      Rhino.RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
      return Rhino.Commands.Result.Failure;
    }

    // Execute the script
    m_script.ScriptContextDoc = doc;
    // Assigned on every run before Execute, so a __name__ == "__main__" block in the script runs
    // as it would for a top-level script.
    m_script.SetVariable("__name__", "__main__");
    m_compiledCode.Execute(m_script);

    return Rhino.Commands.Result.Success;
  }


  // Stand-alone decryption routine

  private string DecryptString(string text)
  {
    if( null==text ) { throw new System.ArgumentNullException("text"); }
    if( text.Length<1 ) {return string.Empty; }

    byte[] bytes = System.Convert.FromBase64String(text);
    
    var m = new System.Security.Cryptography.RijndaelManaged();
    m.KeySize = 128;
    m.BlockSize = 128;
    System.Guid g = new System.Guid("df459a48-c385-1a3a-603f-24ed74411b86");
    m.Key = g.ToByteArray();
    m.IV = g.ToByteArray();
    m.Mode = System.Security.Cryptography.CipherMode.CBC;
    m.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
    var t = m.CreateDecryptor();
    
    // Throws CryptographicException when the data is not a whole number of 16-byte blocks or its
    // PKCS7 padding is invalid.
    byte[] clearBytes = t.TransformFinalBlock(bytes, 0, bytes.Length);
    return System.Text.Encoding.UTF8.GetString(clearBytes);
  }
}
