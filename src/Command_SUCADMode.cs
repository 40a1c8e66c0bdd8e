/// <summary>
/// Wraps one Python script as the SUCADMode command. The script text sits Base64-encoded and
/// AES-encrypted in the ScriptCode resources; it is turned back into source and compiled on the
/// first run, then reused. DecryptString is called only from that first-run branch.
/// </summary>
[Rhino.Commands.CommandStyle(Rhino.Commands.Style.ScriptRunner)]
public class Command_SUCADMode : Rhino.Commands.Command
{
  private Rhino.Runtime.PythonScript m_script;
  private Rhino.Runtime.PythonCompiledCode m_compiledCode;

  public override string EnglishName
  {
    get { return "SUCADMode"; }
  }

  protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    // Called before the compile branch on every run, including runs that reuse cached code.
    CompilerPlugin.LoadLibraries();

    // One time script initialization
    if (null == m_compiledCode)
    {
      // Every command here reads the same ScriptCode resource set; only the key name passed to
      // GetString and the Guid in DecryptString differ.
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
      string scriptCode = resources.GetString("SUCADMode");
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
    m_script.SetVariable("__name__", "__main__");
    m_compiledCode.Execute(m_script);

    // Returned whenever Execute comes back, whatever the script did to the document.
    return Rhino.Commands.Result.Success;
  }


  // Stand-alone decryption routine

  private string DecryptString(string text)
  {
    if( null==text ) { throw new System.ArgumentNullException("text"); }
    // Empty resource text yields an empty script, which still goes to Compile.
    if( text.Length<1 ) {return string.Empty; }

    byte[] bytes = System.Convert.FromBase64String(text);
    
    var m = new System.Security.Cryptography.RijndaelManaged();
    m.KeySize = 128;
    m.BlockSize = 128;
    System.Guid g = new System.Guid("a9f53cff-1ab8-e6eb-860a-cda01921874f");
    m.Key = g.ToByteArray();
    m.IV = g.ToByteArray();
    m.Mode = System.Security.Cryptography.CipherMode.CBC;
    m.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
    var t = m.CreateDecryptor();
    
    byte[] clearBytes = t.TransformFinalBlock(bytes, 0, bytes.Length);
    return System.Text.Encoding.UTF8.GetString(clearBytes);
  }
}
