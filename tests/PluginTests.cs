/*
 * Loads the plug-in with console output captured, then checks the two messages printed while
 * loading and the menu it adds to the host's menu bar: one GANIO menu of seven items, each macro a
 * command name.
 */
using System;
using System.IO;
using System.Linq;
using AcadStandIn;
using Autodesk.AutoCAD.Interop;
using Xunit;

namespace GANIO.Tests
{
    public class PluginTests
    {
        [Fact]
        public void LoadingPrintsItsMessagesAndPutsTheMenuOnTheMenuBar()
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Plan.Open("LINE WALL 0,0 100,0");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("加载程序中", output.ToString());
            Assert.Contains("添加菜单栏成功", output.ToString());

            var bar = ((AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication).MenuBar;
            var menu = Assert.Single(bar.Cast<AcadPopupMenu>());
            Assert.Equal("GANIO", menu.Name);
            // Each macro ends in a space, which acts as Enter in an AutoCAD menu macro and runs
            // the command.
            Assert.Equal(new[] { "GANSetting ", "GANGetAxis ", "GANBreakLine ", "GANExportAxis ", "GANExportAxisPNG ", "GANGetShearWallFromPNG ", "GANWallAndOutWall " },
                menu.Cast<AcadPopupMenuItem>().Select(i => i.Macro));
            Assert.Equal("参数设置", menu.Cast<AcadPopupMenuItem>().First().Label);
        }
    }
}
