/*
 * Runs when AutoCAD loads the assembly. Initialize writes a loading notice to the active
 * document's command line, if a document is open, and then calls AddMenu. AddMenu uses the COM
 * interop application object to build a pull-down menu named GANIO in the first loaded menu group
 * and places it on the menu bar. Terminate does nothing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using System;

namespace GANIO
{
    public class GANIOPlugin : IExtensionApplication
    {
        void IExtensionApplication.Initialize()
        {
            // With no document open there is no command line to write to.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            doc?.Editor.WriteMessage("\n加载程序中...........\n");

            AddMenu();
        }

        void IExtensionApplication.Terminate()
        {

        }

        public void AddMenu()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            doc?.Editor.WriteMessage("添加菜单栏成功！>>>>>>>>>>>>>>");

            var acAppCom = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication as Autodesk.AutoCAD.Interop.AcadApplication;

            Autodesk.AutoCAD.Interop.AcadPopupMenu pmenu = null;
            if (pmenu == null)
            {
                pmenu = acAppCom.MenuGroups.Item(0).Menus.Add("GANIO");

                // Passing pmenu.Count as the index appends each item after the previous one, so
                // the menu lists them in call order. The trailing space in each macro acts as
                // Enter, which runs the named command.
                pmenu.AddMenuItem(pmenu.Count, "参数设置", "GANSetting ");
                pmenu.AddMenuItem(pmenu.Count, "自动提取构件轴线", "GANGetAxis ");
                pmenu.AddMenuItem(pmenu.Count, "根据节点打断直线", "GANBreakLine ");
                pmenu.AddMenuItem(pmenu.Count, "导出数据", "GANExportAxis ");

                pmenu.AddMenuItem(pmenu.Count, "导出云平台输入图像", "GANExportAxisPNG ");
                pmenu.AddMenuItem(pmenu.Count, "提取云平台剪力墙数据", "GANGetShearWallFromPNG ");

                pmenu.AddMenuItem(pmenu.Count, "转换内外墙", "GANWallAndOutWall ");

            }

            bool bInMenuBar = false;
            // Menu bar entries are compared with the new menu by reference. Only when none matches
            // is the menu inserted at index MenuBar.Count, the right-hand end of the bar.
            foreach (Autodesk.AutoCAD.Interop.AcadPopupMenu pmbItem in acAppCom.MenuBar)
            {
                if (pmbItem == pmenu)
                {
                    bInMenuBar = true;
                    break;
                }
            }
            if (!bInMenuBar)
            {
                pmenu.InsertInMenuBar(acAppCom.MenuBar.Count);
            }

        }

    }
}
