// Stand-in for RhinoCommon's Rhino.RhinoDoc: the document a command runs on, holding nothing.
namespace Rhino
{
    public class RhinoDoc
    {
        private static RhinoDoc m_activeDoc;

        /// <summary>The open document, made on first use.</summary>
        public static RhinoDoc ActiveDoc
        {
            get { return m_activeDoc ??= new RhinoDoc(); }
        }
    }
}
