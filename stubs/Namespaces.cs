// Stand-in of namespaces that GANIO names in a using line and takes nothing from: AutoCAD's
// GraphicsInterface and Internal, and OpenCvSharp.Extensions (an unserved package). A namespace
// reaches another assembly only through a type in it, so each holds one empty internal class.
namespace Autodesk.AutoCAD.GraphicsInterface { internal static class Namespace { } }
namespace Autodesk.AutoCAD.Internal { internal static class Namespace { } }
namespace OpenCvSharp.Extensions { internal static class Namespace { } }
