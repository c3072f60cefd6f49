using System.Diagnostics;
using System.Collections;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using System.Xml.Serialization;
using OpenCvSharp.Extensions;
using OpenCvSharp;
using System.Windows.Forms;
using System.IO.Compression;
using System.Reflection;
using System.Dynamic;
using System.ComponentModel;

[assembly: CommandClass(typeof(GANIO.GANIOCmds))]
namespace GANIO {
    internal class WallBeam
    {
        public int SN { get; set; }
        public Line LeftLineOrg { get; set; }
        public Line RightLineOrg { get; set; }
        public Line Axis { get; set; }
        public Vector3d VecO { get; set; }
        public double Thick { get; set; }

        public Line LeftLineAxis { get; set; }
        public Line RightLineAxis { get; set; }

        public Line StartLineAxis { get; set; }
        public Line EndLineAxis { get; set; }

        public Polyline3d AxisPoly { get; set; }
    }

    internal class DoorWindow
    {
        public ArrayList EntityList { get; set; }
        public Line Axis { get; set; }
    }

    internal class MemberAxis
    {
        public int ID { get; set; }
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute(), System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ganioCmds
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ganioCmds()
        {
        }
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GANIO.GANIOCmds", typeof(GANIOCmds).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查找类似 _myCommandLocal 的本地化字符串。
        /// </summary>
        internal static string MyCommandLocal
        {
            get
            {
                return ResourceManager.GetString("MyCommandLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 _myLispFunctionLocal 的本地化字符串。
        /// </summary>
        internal static string MyLispFunctionLocal
        {
            get
            {
                return ResourceManager.GetString("MyLispFunctionLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 _myPickFirstLocal 的本地化字符串。
        /// </summary>
        internal static string MyPickFirstLocal
        {
            get
            {
                return ResourceManager.GetString("MyPickFirstLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 _mySessionCmdLocal 的本地化字符串。
        /// </summary>
        internal static string MySessionCmdLocal
        {
            get
            {
                return ResourceManager.GetString("MySessionCmdLocal", resourceCulture);
            }
        }
    }
}
