// Stand-in of AutoCAD's COM menu objects (Autodesk.AutoCAD.Interop) as plain classes: menu groups,
// popup menus with their items, and the menu bar.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Interop
{
    public class AcadApplication
    {
        public AcadApplication() { MenuGroups = new AcadMenuGroups(MenuBar); }
        public AcadMenuGroups MenuGroups { get; }
        public AcadMenuBar MenuBar { get; } = new AcadMenuBar();
    }

    public class AcadMenuGroups
    {
        private readonly List<AcadMenuGroup> groups;
        internal AcadMenuGroups(AcadMenuBar bar) { groups = new List<AcadMenuGroup> { new AcadMenuGroup(bar) }; }
        /// <summary>
        /// Only an integer index works here; the COM Item also accepts a menu group's name.
        /// </summary>
        public AcadMenuGroup Item(object Index) => groups[(int)Index];
    }

    public class AcadMenuGroup
    {
        internal AcadMenuGroup(AcadMenuBar bar) { Menus = new AcadPopupMenus(bar); }
        public AcadPopupMenus Menus { get; }
    }

    public class AcadPopupMenus
    {
        private readonly AcadMenuBar bar;
        internal AcadPopupMenus(AcadMenuBar bar) { this.bar = bar; }
        /// <summary>
        /// The new menu is not kept in this collection, unlike the COM Add, which adds it.
        /// </summary>
        public AcadPopupMenu Add(string MenuName) => new AcadPopupMenu(MenuName, bar);
    }

    public class AcadPopupMenuItem
    {
        internal AcadPopupMenuItem(string label, string macro) { Label = label; Macro = macro; }
        public string Label { get; }
        public string Macro { get; }
    }

    public class AcadPopupMenu : IEnumerable
    {
        private readonly List<AcadPopupMenuItem> items = new List<AcadPopupMenuItem>();
        private readonly AcadMenuBar bar;
        internal AcadPopupMenu(string name, AcadMenuBar bar) { Name = name; this.bar = bar; }
        public string Name { get; }
        public int Count => items.Count;

        public AcadPopupMenuItem AddMenuItem(object Index, string Label, string Macro)
        {
            var item = new AcadPopupMenuItem(Label, Macro);
            items.Insert((int)Index, item);
            return item;
        }

        public void InsertInMenuBar(object Index) => bar.Menus.Insert((int)Index, this);

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class AcadMenuBar : IEnumerable
    {
        internal readonly List<AcadPopupMenu> Menus = new List<AcadPopupMenu>();
        public int Count => Menus.Count;
        public IEnumerator GetEnumerator() => Menus.GetEnumerator();
    }
}
