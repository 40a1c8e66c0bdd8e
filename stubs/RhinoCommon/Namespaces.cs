// Stand-in for RhinoCommon: namespaces that the plug-in imports and does not use. A namespace with no
// type does not exist for a referencing assembly, so each holds one empty type.
namespace Rhino.Geometry { internal static class Empty { } }
namespace Rhino.Input { internal static class Empty { } }
namespace Rhino.Input.Custom { internal static class Empty { } }
namespace Rhino.DocObjects { internal static class Empty { } }
namespace Rhino.UI { internal static class Empty { } }
