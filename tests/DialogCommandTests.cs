/*
 * Drives the plug-in's dialog commands in the host. Each test opens a drawing from text records,
 * then uses Plan.OnForm to queue what to type or press once the titled form shows, and then runs
 * the command with the console answering its prompts. OnForm has to come first, as Run returns
 * only after the command and its dialog are done.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace GANIO.Tests
{
    public class DialogCommandTests
    {
        /// <summary>
        /// Searches the whole control tree by name; Single fails the test if the box is missing or
        /// appears twice.
        /// </summary>
        private static TextBox Box(Form form, string name) => (TextBox)form.Controls.Find(name, true).Single();

        [Fact]
        public void SettingKeepsTypedValuesForGetAxis()
        {
            var doc = Plan.Open("LINE MYWALL 0,0 3000,0", "LINE MYWALL 0,200 3000,200");
            Plan.OnForm("自动识别设置", form =>
            {
                Assert.Equal("300", Box(form, "tbMaxWallThick").Text);
                Assert.Equal("WALL", Box(form, "tbWallEdgeLayerName").Text);
                // The defaults are checked first; renaming the wall layer to MYWALL is what lets
                // GetAxis find the two lines, 200 apart, whose axis at y 100 is expected below.
                Box(form, "tbWallEdgeLayerName").Text = "MYWALL";
                form.ValidateChildren();
                Plan.Press(form, b => b.Name == "btnOK");
            });
            Plan.Run("GANSetting");

            Plan.Run("GANGetAxis", "ALL");

            Assert.Equal(new[] { "0,100 3000,100" }, Plan.Lines(doc, "GANIO_WALL"));
        }

        [Fact]
        public void GetLayerReplacesTheDefaultNameAndAddsEachPickedLayerOnce()
        {
            // AL lies within the default WALL, yet it is a layer of its own.
            Plan.Open("LINE AL 0,0 1,0", "LINE P 0,1 1,1", "LINE Q 0,2 1,2", "LINE P 0,3 1,3");
            Plan.OnForm("自动识别设置", form =>
            {
                // Each WALL or DOOR press reads one selection prompt, answered ALL by the Run
                // below; the four lines' layers come back as AL;P;Q, with the repeated P given
                // once.
                Plan.Press(form, b => b.Name == "WALL");
                Assert.Equal("AL;P;Q", Box(form, "tbWallEdgeLayerName").Text);
                // A second WALL press gives the same text, so picking replaces the box's content
                // instead of appending; the beam box keeps its default.
                Plan.Press(form, b => b.Name == "WALL");
                Plan.Press(form, b => b.Name == "DOOR");
                Assert.Equal("AL;P;Q", Box(form, "tbWallEdgeLayerName").Text);
                Assert.Equal("AL;P;Q", Box(form, "tbDoorLayerName").Text);
                Assert.Equal("BEAM", Box(form, "tbBeamEdgeLayerName").Text);
                Plan.Press(form, b => b.Name == "btnOK");
            });
            Plan.Run("GANSetting", "ALL", "ALL", "ALL");

            // Reopening the dialog shows the value that OK saved in the previous run.
            Plan.OnForm("自动识别设置", form =>
            {
                Assert.Equal("AL;P;Q", Box(form, "tbWallEdgeLayerName").Text);
                Plan.Press(form, b => b.Name == "btnCancel");
            });
            Plan.Run("GANSetting");
        }

        [Theory]
        [InlineData("ToWall", "GANIO_INNERWALL", 1, "成功转为内墙", "GANIO_OUTWALL")]
        [InlineData("ToOutWall", "GANIO_OUTWALL", 6, "成功转为外墙", "GANIO_INNERWALL")]
        public void WallAndOutWallMovesTheGanioWallLines(string button, string layer, short colour, string message, string other)
        {
            // The line already on the other wall layer is expected to end up on the target layer
            // too, while the plain WALL line stays.
            var doc = Plan.Open("LINE GANIO_WALL 0,0 1000,0", "LINE " + other + " 0,0 0,500", "LINE WALL 0,200 1000,200");
            Plan.OnForm("GANIOwall", form => Plan.Press(form, b => b.Name == button));

            Assert.Contains(message, Plan.Run("GANWallAndOutWall", "ALL"));

            Assert.Equal(new[] { "0,0 1000,0", "0,0 0,500" }, Plan.Lines(doc, layer));
            Assert.All(Plan.Entities(doc).Where(e => e.Layer == layer), e => Assert.Equal(LineWeight.LineWeight050, e.LineWeight));
            Assert.Equal(new[] { "0,200 1000,200" }, Plan.Lines(doc, "WALL"));
            var layers = (LayerTable)doc.Database.LayerTableId.GetObject(OpenMode.ForRead);
            Assert.Equal(colour, ((LayerTableRecord)layers[layer].GetObject(OpenMode.ForRead)).Color.ColorIndex);
        }

        [Fact]
        public void WallAndOutWallCancelChangesNothing()
        {
            var doc = Plan.Open("LINE GANIO_WALL 0,0 1000,0");
            Plan.OnForm("GANIOwall", form => Plan.Press(form, b => b.Name == "Cancel"));

            Plan.Run("GANWallAndOutWall");

            Assert.Single(Plan.Lines(doc, "GANIO_WALL"));
        }
    }
}
