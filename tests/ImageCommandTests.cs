/*
 * Covers the image commands. A .gdt file of axes is drawn into a PNG with pixel coordinates
 * written beside it, red marks painted on that PNG are read back as shear walls, and
 * GANIOImgPostProcess is also run directly on small masks. Tests that need OpenCV are skipped on
 * architectures other than x64.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using OpenCvSharp;
using Xunit;
using Point = OpenCvSharp.Point;

namespace GANIO.Tests
{
    public class ImageCommandTests
    {
        // Walls along the bottom and the left of a 6000 x 4000 box and a door on its top: centred, at
        // 0.015 pixels a unit, the bottom wall runs over pixels (467,286)-(557,286), the left one
        // (467,286)-(467,226) and the door (497,226)-(512,226).
        private static string Gdt()
        {
            string file = Path.Combine(Plan.Temp(), "plan.gdt");
            File.WriteAllLines(file, new[] { "", "*WALL", "0,0,0,6000,0", "1,0,0,0,4000", "", "*SHEARWALL", "", "*BEAM",
                "", "*DOOR", "0,2000,4000,3000,4000", "", "*WINDOW" });
            return file;
        }

        // The names the commands build with "\\", each one file in the folder above the .gdt file's.
        private static string Root(string gdt) => Path.GetDirectoryName(gdt) + "\\plan\\";
        private static string Post(string gdt) => Root(gdt) + "PostData_plan\\";

        private static double[][] Rows(string file) => File.ReadAllLines(file)
            .Select(l => l.Split(',').Select(double.Parse).ToArray()).ToArray();

        [Fact]
        public void ExportAxisPngDrawsTheAxesAndWritesTheirPixelCoordinates()
        {
            string gdt = Gdt();
            Plan.Open("LINE WALL 0,0 1,0");

            // An empty answer to the file prompt writes no folder.
            Plan.Run("GANExportAxisPNG", "");
            Assert.False(Directory.Exists(Root(gdt)));

            Plan.Run("GANExportAxisPNG", gdt);
            using (var png = new Bitmap(Root(gdt) + "plan.png"))
            {
                Assert.Equal(new System.Drawing.Size(1024, 512), png.Size);
                // The sampled points are (512,286) on the bottom wall and (467,256) on the left
                // one in grey, (505,226) on the door in green, and (100,100) in the white
                // background.
                Assert.Equal(Color.FromArgb(132, 132, 132).ToArgb(), png.GetPixel(512, 286).ToArgb());
                Assert.Equal(Color.FromArgb(132, 132, 132).ToArgb(), png.GetPixel(467, 256).ToArgb());
                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), png.GetPixel(505, 226).ToArgb());
                Assert.Equal(Color.White.ToArgb(), png.GetPixel(100, 100).ToArgb());
            }
            // The row matches the box's centre 3000,2000, the 1024 by 512 image and the 0.015
            // scale.
            Assert.Equal(new[] { 3000, 2000, 1024, 512, 0.015 }, Rows(Post(gdt) + "Scalar.dat")[0]);
            // Wall rows keep their index from the .gdt and carry the pixel ends given above; there
            // are no window rows because the WINDOW section is empty.
            Assert.Equal(new[] { new double[] { 0, 467, 286, 557, 286 }, new double[] { 1, 467, 286, 467, 226 } }, Rows(Post(gdt) + "ScaleWalls.dat"));
            Assert.Equal(new[] { new double[] { 0, 497, 226, 512, 226 } }, Rows(Post(gdt) + "ScaleDoors.dat"));
            Assert.Empty(Rows(Post(gdt) + "ScaleWindows.dat"));
        }

        [SkippableFact]
        public void GetShearWallFromPngDrawsTheRedPartsOfTheWallsOnTheShearWallLayer()
        {
            Skip.IfNot(RuntimeInformation.ProcessArchitecture == Architecture.X64, "OpenCV's native runtime is served for x64 only");
            string gdt = Gdt();
            var doc = Plan.Open("LINE WALL 0,0 1,0");
            Plan.Run("GANExportAxisPNG", gdt);
            string result = Path.Combine(Path.GetDirectoryName(gdt), "result.png");
            using (var png = new Bitmap(Root(gdt) + "plan.png"))
            using (var g = Graphics.FromImage(png))
            {
                // A 7-pixel red stroke over the left wall from pixel y 236 to 266, saved as
                // result.png for the command's second prompt.
                g.DrawLine(new Pen(Color.Red, 7), 467, 236, 467, 266);
                png.Save(result);
            }

            int runs = 0;
            // Each run meets a message box titled GANIO; after each No the shear-wall line count
            // grows by one, and after the Yes a single line remains, as checked below.
            foreach (var answer in new[] { DialogResult.No, DialogResult.No, DialogResult.Yes })
            {
                Plan.OnForm("GANIO", box => Plan.Press(box, b => b.Text == answer.ToString()));
                Plan.Run("GANGetShearWallFromPNG", gdt, result);
                if (answer == DialogResult.No) Assert.Equal(++runs, Plan.Lines(doc, "GANIO_SHEARWALL").Count);
            }
            var layers = (LayerTable)doc.Database.LayerTableId.GetObject(OpenMode.ForRead);
            Assert.Equal("255,0,0", ((LayerTableRecord)layers["GANIO_SHEARWALL"].GetObject(OpenMode.ForRead)).Color.ToString());

            var axis = Assert.Single(Rows(Post(gdt) + "ShearWall.dat"));
            // The left wall lies at drawing x 0. In y, pixel 266 maps to (286 − 266) / 0.015 ≈
            // 1333 and pixel 236 to about 3333, and the ranges leave room for the stroke's width.
            Assert.Equal(0, axis[1]);
            Assert.Equal(0, axis[3]);
            Assert.InRange(Math.Max(axis[2], axis[4]), 3000, 3600);
            Assert.InRange(Math.Min(axis[2], axis[4]), 1100, 1600);
            var pixels = Assert.Single(Rows(Post(gdt) + "ScaleShearWall.dat"));
            Assert.Equal(467, pixels[1]);
            Assert.Equal(467, pixels[3]);
            Assert.Equal(new[] { $"0,{axis[2]:0.#} 0,{axis[4]:0.#}" }, Plan.Lines(doc, "GANIO_SHEARWALL"));

            using (var bin = new Bitmap(Post(gdt) + "plan_shearwall_bin.png"))
            {
                // In the binary image the red stroke shows black and the rest white.
                Assert.Equal(0, bin.GetPixel(467, 250).R);
                Assert.Equal(255, bin.GetPixel(100, 100).R);
            }
        }

        private static GANIOImgPostProcess Mask(params Point[] whiteRuns)
        {
            // A 100 by 100 single-channel mask, black except for white segments drawn between each
            // consecutive pair of points.
            var post = new GANIOImgPostProcess { dilbin_img = new Mat(100, 100, MatType.CV_8UC1, Scalar.All(0)) };
            for (int i = 0; i < whiteRuns.Length; i += 2) Cv2.Line(post.dilbin_img, whiteRuns[i], whiteRuns[i + 1], Scalar.All(255));
            return post;
        }

        [SkippableFact]
        public void ARedRunShorterThanTheMinimumIsNoShearWall()
        {
            Skip.IfNot(RuntimeInformation.ProcessArchitecture == Architecture.X64, "OpenCV's native runtime is served for x64 only");
            // The runs from x 30 to 33 and from y 62 to 65 span 4 pixels each and give no shear
            // wall, while the 21-pixel and 16-pixel runs do.
            var post = Mask(new Point(30, 50), new Point(33, 50), new Point(50, 50), new Point(70, 50),
                new Point(80, 62), new Point(80, 65), new Point(80, 75), new Point(80, 90));
            post.plot_Wall_coords.Add(new ImgLine(0, 10, 50, 90, 50));
            post.plot_Wall_coords.Add(new ImgLine(1, 80, 55, 80, 99));

            post.GetImgShearWalls();

            var wall = Assert.Single(post.Shearwall_xs);
            // Ends come out one past the drawn ones: 70 becomes 71 and 90 becomes 91.
            Assert.Equal(new[] { 50, 71 }, new[] { wall.x1, wall.x2 });
            var down = Assert.Single(post.Shearwall_ys);
            Assert.Equal(new[] { 75, 91 }, new[] { down.y1, down.y2 });
        }

        [SkippableFact]
        public void EndsNearAWallsEndSnapToItAndTouchingSegmentsShareANode()
        {
            Skip.IfNot(RuntimeInformation.ProcessArchitecture == Architecture.X64, "OpenCV's native runtime is served for x64 only");
            var post = Mask(new Point(60, 50), new Point(88, 50), new Point(90, 12), new Point(90, 50));
            post.plot_Wall_coords.Add(new ImgLine(0, 10, 50, 90, 50));
            post.plot_Wall_coords.Add(new ImgLine(1, 90, 50, 90, 10));

            post.GetImgShearWalls();

            var across = Assert.Single(post.Shearwall_xs);
            var down = Assert.Single(post.Shearwall_ys);
            // The run ending at x 88 is pulled to x 90, the first wall's end, and the one starting
            // at y 12 is pulled to y 10, the second wall's end. The vertical result runs from y 10
            // to 50 even though that wall runs from 50 to 10.
            Assert.Equal(new[] { 60, 50, 90, 50 }, new[] { across.x1, across.y1, across.x2, across.y2 });
            Assert.Equal(new[] { 90, 10, 90, 50 }, new[] { down.x1, down.y1, down.x2, down.y2 });
            Assert.Equal(across.node2_id, down.node2_id);
            // The shared end at (90,50) leaves three nodes: that point and the far ends (60,50)
            // and (90,10).
            Assert.Equal(3, post.Nodes.Count);
        }
    }
}
