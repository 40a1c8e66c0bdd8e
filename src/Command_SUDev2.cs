using System;
using System.Reflection;
using Rhino;
using Rhino.Commands;
using Rhino.Runtime;
using System.Resources;
using System.Security.Cryptography;

/// <summary>
/// Command needed to be wrapped into an SDK command in order to present itself through the command line.
/// </summary>
[CommandStyle(Style.ScriptRunner)]
public class Command_SUDev2 : Command
{
    PythonScript m_script;
    PythonCompiledCode m_compiledCode;

    public override string EnglishName
    {
        get { return "SUDev2"; }
    }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
        // Import any libraries the script uses when we compile it to aid the discovery.
        CompilerPlugin.LoadLibraries();

        // Compilation is cached per command instance. After one success, later runs skip loading
        // and decrypting. A failed compile leaves this null, so the next run tries again.
        if (null == m_compiledCode)
        {
            // Get the script that was embedded into the .rhp file.
            ResourceManager rm = new ResourceManager("ScriptCode", Assembly.GetExecutingAssembly());
            string text = rm.GetString("SUDev2");
			
			// A missing resource reaches DecryptString as null and throws there, so this command's
			// failure message below is never printed for that case.
			text = DecryptString(text);

            m_script = PythonScript.Create();
            m_compiledCode = m_script.Compile(text);
        }

        if (null == m_compiledCode)
        {
            RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
            return Result.Failure;
        }

        // Now that the script code is compiled, execute it.
        // Set ScriptContextDoc to the current RhinoDoc.
        m_script.ScriptContextDoc = doc;

        //When running as a Python embedded script, scripts expect the __name__ variable to be set.
        //If this is not set, scripts CANNOT be a main module.
        m_script.SetVariable("__name__", "__main__");
        m_compiledCode.Execute(m_script);

        return Result.Success;
    }
	
	private string DecryptString(string text)
	{
	  if (text == null)
	  {
		throw new ArgumentNullException("text");
	  }

	  if (text.Length == 0)
	  {
		return string.Empty;
	  }

	  byte[] buffer = Convert.FromBase64String(text);
	  RijndaelManaged rm = new RijndaelManaged();
	  rm.KeySize = 128;
	  rm.BlockSize = 128;
      var g = new Guid("00a384a3-23c6-47b3-74b6-125a44db96b6");
	  // Guid.ToByteArray gives 16 bytes, which matches the 128-bit KeySize and BlockSize set
	  // above. The same bytes serve as both the key and the IV.
	  rm.Key = g.ToByteArray();
	  rm.IV = g.ToByteArray();
	  rm.Mode = CipherMode.CBC;
	  rm.Padding = PaddingMode.PKCS7;
	  var decryptor = rm.CreateDecryptor();
	  // Input that is not valid Base64, or whose padding does not check out, throws here instead
	  // of returning null.
	  byte[] output = decryptor.TransformFinalBlock(buffer, 0, buffer.Length);
	  return System.Text.Encoding.UTF8.GetString(output);
	}

}
