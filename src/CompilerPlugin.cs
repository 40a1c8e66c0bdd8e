/// <summary>
/// The plug-in class that Rhino creates when it loads the .rhp. Every command calls LoadLibraries
/// before it compiles its script.
/// </summary>
public class CompilerPlugin : Rhino.PlugIns.PlugIn
{
  private static bool m_librariesLoaded;

  /// <summary>
  /// Import any libraries the script uses when we compile it to aid the discovery: registers
  /// RhinoCommon with the Python runtime once, so that engines created afterwards resolve
  /// "import Rhino".
  /// </summary>
  public static void LoadLibraries()
  {
    if (m_librariesLoaded)
      return;
    Rhino.Runtime.PythonScript.AddRuntimeAssembly(typeof(Rhino.RhinoApp).Assembly);
    m_librariesLoaded = true;
  }
}
