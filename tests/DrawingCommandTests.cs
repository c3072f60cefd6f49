/*
 * Runs the drawing commands on plans written as text records and checks the result as lines per
 * layer in the one-decimal format of Plan.Lines, plus entity counts, layer properties or an
 * exported file. Room gives GetAxis walls, a shear wall, a beam, a door block and a window, each
 * made of two parallel edges, and the expected axes lie midway between those edges.
 */
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace GANIO.Tests
{
    public class DrawingCommandTests
    {
        /// <summary>A room 6000 x 4000, walls 200 thick: the left one a closed polyline, a door block
        /// in the bottom wall's gap, a window of loose lines in the right wall's, a shear wall in the
        /// top wall and a beam across.</summary>
        internal static readonly string[] Room =
        {
            "LAYER WALL 2 -3", "LAYER SHEARWALL 1 -3", "LAYER BEAM 4 -3", "LAYER DOOR 3 -3", "LAYER WINDOW 5 -3",
            "PLINE WALL 0,0 200,0 200,4000 0,4000 CLOSED",
            "LINE WALL 200,0 2000,0", "LINE WALL 200,200 2000,200", "LINE WALL 3000,0 6000,0", "LINE WALL 3000,200 5800,200",
            "LINE WALL 6000,0 6000,1500", "LINE WALL 5800,200 5800,1500", "LINE WALL 6000,2500 6000,4000", "LINE WALL 5800,2500 5800,3800",
            "LINE WALL 200,4000 2500,4000", "LINE WALL 200,3800 2500,3800", "LINE WALL 4000,4000 6000,4000", "LINE WALL 4000,3800 5800,3800",
            "LINE SHEARWALL 2500,4000 4000,4000", "LINE SHEARWALL 2500,3800 4000,3800",
            "LINE BEAM 200,1900 5800,1900", "LINE BEAM 200,2100 5800,2100",
            "BLOCK DOOR1", "PLINE 0 0,0 1000,0 1000,200 0,200 CLOSED", "LINE 0 0,0 1000,200", "ENDBLOCK",
            "INSERT DOOR DOOR1 2000,0",
            "LINE WINDOW 5800,1500 6000,1500", "LINE WINDOW 5800,2500 6000,2500", "LINE WINDOW 5800,1500 5800,2500", "LINE WINDOW 6000,1500 6000,2500",
        };

        [Fact]
        public void GetAxisDrawsTheAxesOfEveryMemberAndTakesBackTheExplodedCopies()
        {
            var doc = Plan.Open(Room);
            int before = Plan.Entities(doc).Count;

            Plan.Run("GANGetAxis", "ALL");

            // Each axis is the midline of an edge pair: the bottom edges at y 0 and 200 give y
            // 100, the right ones at x 5800 and 6000 give x 5900, and the left wall's closed
            // polyline gives x 100.
            Assert.Equal(new[] { "100,3900 2500,3900", "4000,3900 5900,3900", "100,100 2000,100", "3000,100 5900,100",
                "100,3900 100,100", "5900,100 5900,1500", "5900,2500 5900,3900" }, Plan.Lines(doc, "GANIO_WALL"));
            Assert.Equal(new[] { "2500,3900 4000,3900" }, Plan.Lines(doc, "GANIO_SHEARWALL"));
            Assert.Equal(new[] { "200,2000 5800,2000" }, Plan.Lines(doc, "GANIO_BEAM"));
            // The door block, 1000 by 200 and inserted at 2000,0, gives an axis from x 2000 to
            // 3000 at the wall's y 100.
            Assert.Equal(new[] { "2000,100 3000,100" }, Plan.Lines(doc, "GANIO_DOOR"));
            Assert.Equal(new[] { "5900,1500 5900,2500" }, Plan.Lines(doc, "GANIO_WINDOW"));
            // Seven wall axes plus one each for the shear wall, beam, door and window make 11; an
            // exploded copy of the polyline or block left behind would raise the count.
            Assert.Equal(before + 11, Plan.Entities(doc).Count);

            var layers = (LayerTable)doc.Database.LayerTableId.GetObject(OpenMode.ForRead);
            var wall = (LayerTableRecord)layers["GANIO_WALL"].GetObject(OpenMode.ForRead);
            Assert.Equal(2, wall.Color.ColorIndex);
            Assert.Equal(LineWeight.LineWeight035, wall.LineWeight);
        }

        [Fact]
        public void GetAxisClearsEarlierAxesAndDoesNothingWithoutASelection()
        {
            var doc = Plan.Open(Room);
            Plan.Run("GANGetAxis", "ALL");
            int once = Plan.Entities(doc).Count;

            // A second run leaves the count unchanged with one door axis, so earlier axes are
            // removed before new ones are drawn.
            Plan.Run("GANGetAxis", "ALL");
            Assert.Equal(once, Plan.Entities(doc).Count);
            Assert.Single(Plan.Lines(doc, "GANIO_DOOR"));

            // Empty answers give no selection, and the drawing keeps the same count.
            Plan.Run("GANGetAxis", "", "");
            Assert.Equal(once, Plan.Entities(doc).Count);
        }

        [Fact]
        public void GetAxisPutsAnOpeningOnTheAxisOfTheWallParallelToIt()
        {
            // The window stands out 100 above the wall, and a crosswall ends on its top edge.
            var doc = Plan.Open("LINE WALL 200,0 2000,0", "LINE WALL 200,200 2000,200", "LINE WALL 2400,300 2400,2000", "LINE WALL 2600,300 2600,2000",
                "LINE WINDOW 2000,0 3000,0", "LINE WINDOW 2000,300 3000,300", "LINE WINDOW 2000,0 2000,300", "LINE WINDOW 3000,0 3000,300");

            Plan.Run("GANGetAxis", "ALL");

            // The window is 300 deep, so its own midline would be y 150; the expected y 100 is the
            // horizontal wall's axis, not the crosswall's.
            Assert.Equal(new[] { "2000,100 3000,100" }, Plan.Lines(doc, "GANIO_WINDOW"));
        }

        [Fact]
        public void BreakLineSplitsTwoCrossingLinesIntoFour()
        {
            var doc = Plan.Open("LINE A 12.345,7.891 987.654,812.345", "LINE B 33.3,901.7 955.1,44.9", "PLINE C 0,0 10,10 0,20");

            // Only A and B cross. Their crossing at about (532.94, 437.29) rounds to 532.9,437.3,
            // just as the ends 12.345 and 987.654 round to 12.3 and 987.7.
            Plan.Run("GANBreakLine", "ALL");

            Assert.Equal(new[] { "12.3,7.9 532.9,437.3", "532.9,437.3 987.7,812.3" }, Plan.Lines(doc, "A"));
            Assert.Equal(new[] { "33.3,901.7 532.9,437.3", "532.9,437.3 955.1,44.9" }, Plan.Lines(doc, "B"));
        }

        [Fact]
        public void BreakLineWantsTwoCrossingLines()
        {
            var doc = Plan.Open("LINE A 0,0 100,0", "LINE C 0,10 100,10", "LINE GANIO_SHEARWALL 200,0 300,0",
                "LINE GANIO_WALL 250,-50 250,50", "LINE GANIO_SHEARWALL 200,60 300,60", "LINE A 400,0 500,0", "LINE D 450,10 450,60");

            // The first window encloses the parallel lines A and C at y 0 and 10; the second
            // encloses the A line at y 0 and D, which stops at y 10 and would meet it only if
            // extended.
            Assert.Contains("所选两条直线并未相交", Plan.Run("GANBreakLine", "-1,-1 101,11"));
            Assert.Contains("所选两条直线并未相交", Plan.Run("GANBreakLine", "399,-1 501,61"));
            // The third window holds the shear-wall line at y 0 and the GANIO_WALL line crossing
            // it; the fourth fully holds both shear-wall lines, at y 0 and 60.
            Assert.Contains("请选择两条相交的直线", Plan.Run("GANBreakLine", "199,-51 301,51"));
            Assert.Contains("未选择正确图层的直线", Plan.Run("GANBreakLine", "199,-1 301,61"));
            Assert.Equal(7, Plan.Entities(doc).Count);
        }

        [Fact]
        public void ExportAxisWritesEachSectionAndNothingWithoutAFileName()
        {
            var doc = Plan.Open("LINE GANIO_WALL 0,0 1000,0", "LINE GANIO_WALL 0,0 0,500", "LINE GANIO_DOOR 100,0 300,0", "LINE WALL 0,50 1000,50");
            string file = Path.Combine(Plan.Temp(), "plan.gdt");

            Plan.Run("GANExportAxis", "ALL", "");
            Assert.False(File.Exists(file));

            Plan.Run("GANExportAxis", "ALL", file);
            // The WALL line is left out. Sections follow in the order WALL, SHEARWALL, BEAM, DOOR,
            // WINDOW, and empty ones are included; rows are numbered from 0 within each section
            // and give both ends in exponent notation.
            Assert.Equal(new[] { "", "*WALL",
                "0,0.0000000000000000E+000,0.0000000000000000E+000,1.0000000000000000E+003,0.0000000000000000E+000",
                "1,0.0000000000000000E+000,0.0000000000000000E+000,0.0000000000000000E+000,5.0000000000000000E+002",
                "", "*SHEARWALL", "", "*BEAM", "", "*DOOR",
                "0,1.0000000000000000E+002,0.0000000000000000E+000,3.0000000000000000E+002,0.0000000000000000E+000",
                "", "*WINDOW" }, File.ReadAllLines(file));
        }

        [Theory]
        [InlineData("GANSelectLinesToWall", "GANIO_WALL")]
        [InlineData("GANSelectLinesToOutWall", "GANIO_OUTWALL")]
        public void SelectLinesMovesWhatLiesInsideEachLinesWindow(string command, string layer)
        {
            var doc = Plan.Open("LINE A 0,0 1000,1000", "LINE B 100,100 900,200", "LINE B 100,100 2000,200", "PLINE C 10,500 20,600");

            // The window from -1,-1 to 1001,1001 fully holds A and the shorter B line; the B line
            // reaching x 2000 stays on B.
            Plan.Run(command, "-1,-1 1001,1001");

            Assert.Equal(new[] { "0,0 1000,1000", "100,100 900,200" }, Plan.Lines(doc, layer));
            Assert.Single(Plan.Lines(doc, "B"));
            var layers = (LayerTable)doc.Database.LayerTableId.GetObject(OpenMode.ForRead);
            Assert.True(layers.Has(layer));
        }
    }
}
