// Stand-in of AutoCAD's Autodesk.AutoCAD.Runtime: the plug-in's entry points and command attributes.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        /// <summary>
        /// Only the global name is kept; AutoCAD also registers the group, localized name and
        /// flags.
        /// </summary>
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags)
        {
            GlobalName = globalName;
        }
        public string GlobalName { get; }
    }

    [Flags]
    public enum CommandFlags { Modal = 0, UsePickSet = 2 }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }
}
