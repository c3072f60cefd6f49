/*
 * Turns wall, door and window outlines in an AutoCAD drawing into centre-line axes, carries them
 * through a gdt text file and a fixed-scale PNG, and maps shear walls found in an image back into
 * drawing coordinates. GetAxis reads layer names from m_data and builds wall axes with
 * GetWallAxisKernel. It then builds door and window axes against those walls with
 * GetDoorWindowAxisKernel and redraws everything on GANIO_* layers. ExportAxis writes those layers
 * as sectioned gdt records. ExportPNG renders a gdt and writes pixel files that
 * GetShearWallFromPNG reads back, so ExportPNG must run first on the same gdt.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using Autodesk.AutoCAD.Windows;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace GANIO
{
    /// <summary>
    /// Holds every command of the GANIO group and the geometry helpers they share. The only state
    /// is m_data. AutoCAD creates one instance of a class with non-static command methods per
    /// document, so settings chosen with GANSetting reach GANGetAxis only within the same document.
    /// </summary>
    public class GANIOCmds
    {
        /// <summary>
        /// Reads a gdt file and draws its wall, door and window axes onto a white 1024 by 512
        /// bitmap, centred on their common bounding box. It writes the image together with the
        /// scale and the pixel coordinates that GetShearWallFromPNG needs to map image positions
        /// back. Only files are read and written; the drawing is not changed.
        /// </summary>
        [CommandMethod("GANIO", "GANExportAxisPNG", "GANExportAxisPNG", CommandFlags.UsePickSet)]
        public void ExportPNG()
        {
            // A cancelled dialog returns before any folder or file is created.
            Autodesk.AutoCAD.Windows.OpenFileDialog fileDlg = new Autodesk.AutoCAD.Windows.OpenFileDialog("请选择输出的结果数据", "GANData", "gdt", "OpenFile", Autodesk.AutoCAD.Windows.OpenFileDialog.OpenFileDialogFlags.DoNotTransferRemoteFiles);
            DialogResult result = fileDlg.ShowDialog();
            if (result != DialogResult.OK)
                return;
            string strFilename = fileDlg.Filename;  // 选择的gdt文件
            string strFilePureName = Path.GetFileNameWithoutExtension(strFilename); // 仅文件名

            string strDirName = Path.GetDirectoryName(strFilename);    // 文件所在路径
            // For a file dir\plan.gdt this gives dir\plan\ for the image and
            // dir\plan\PostData_plan\ for the data files. GetShearWallFromPNG rebuilds exactly
            // these names from the same gdt, so the two places must change together.
            string strRoot = strDirName + "\\" + strFilePureName + "\\"; // 新建统一结果图
            if (!Directory.Exists(strRoot))
            {
                Directory.CreateDirectory(strRoot);
            }
            string strPath = strRoot + "PostData_" + strFilePureName + "\\"; // 新建图像处理结果文件夹
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }

            // All five sections are parsed, but only walls, doors and windows feed the bounding
            // box and the image.
            List<MemberAxis> lstWall = new List<MemberAxis>();          // 墙
            List<MemberAxis> lstShearWall = new List<MemberAxis>();     // 剪力墙
            List<MemberAxis> lstDoor = new List<MemberAxis>();          // 门
            List<MemberAxis> lstWindow = new List<MemberAxis>();        // 窗
            List<MemberAxis> lstBeam = new List<MemberAxis>();          // 梁

            // Section headers begin with '*' and are matched without regard to case. An unknown
            // header sets lst to null, so its records are skipped until the next known header;
            // records before any header are skipped too. Blank lines are ignored, which matters
            // because ExportAxis writes a blank line before every header.
            StreamReader fileReader = new StreamReader(strFilename);
            List<MemberAxis> lst = null;

            while (!fileReader.EndOfStream)
            {
                string strLine = fileReader.ReadLine();
                if (strLine.Length == 0)
                {
                    continue;
                }
                if (strLine[0] == '*')
                {
                    if (strLine.ToUpper() == "*WALL")
                    {
                        lst = lstWall;
                    }
                    else if (strLine.ToUpper() == "*SHEARWALL")
                    {
                        lst = lstShearWall;
                    }
                    else if (strLine.ToUpper() == "*DOOR")
                    {
                        lst = lstDoor;
                    }
                    else if (strLine.ToUpper() == "*WINDOW")
                    {
                        lst = lstWindow;
                    }
                    else if (strLine.ToUpper() == "*BEAM")
                    {
                        lst = lstBeam;
                    }
                    else
                    {
                        lst = null;
                    }
                }
                else if (lst != null)
                {
                    string[] strData = strLine.Split(',');
                    // A record needs at least five comma-separated fields: ID, X1, Y1, X2 and Y2.
                    // Shorter lines are dropped and extra fields are ignored. A field that is not
                    // a number makes Convert throw.
                    if (strData.Length < 5) continue;
                    MemberAxis memberAxis = new MemberAxis();
                    memberAxis.ID = Convert.ToInt32(strData[0]);
                    memberAxis.X1 = Convert.ToDouble(strData[1]);
                    memberAxis.Y1 = Convert.ToDouble(strData[2]);
                    memberAxis.X2 = Convert.ToDouble(strData[3]);
                    memberAxis.Y2 = Convert.ToDouble(strData[4]);
                    lst.Add(memberAxis);
                }
            }
            // The reader is closed before any drawing, so the gdt file is no longer held open
            // while the image and data files are written.
            fileReader.Close();

            {
                // The box starts inverted at the double extremes so that the first axis sets it.
                // With no walls, windows or doors it stays inverted, and because MinValue is the
                // exact negative of MaxValue, the centre below comes out as the origin.
                double dX1 = double.MaxValue;
                double dX2 = double.MinValue;
                double dY1 = double.MaxValue;
                double dY2 = double.MinValue;
                foreach (MemberAxis axis in lstWall)
                {
                    dX1 = Math.Min(dX1, Math.Min(axis.X1, axis.X2));
                    dX2 = Math.Max(dX2, Math.Max(axis.X1, axis.X2));
                    dY1 = Math.Min(dY1, Math.Min(axis.Y1, axis.Y2));
                    dY2 = Math.Max(dY2, Math.Max(axis.Y1, axis.Y2));
                }
                foreach (MemberAxis axis in lstWindow)
                {
                    dX1 = Math.Min(dX1, Math.Min(axis.X1, axis.X2));
                    dX2 = Math.Max(dX2, Math.Max(axis.X1, axis.X2));
                    dY1 = Math.Min(dY1, Math.Min(axis.Y1, axis.Y2));
                    dY2 = Math.Max(dY2, Math.Max(axis.Y1, axis.Y2));
                }
                foreach (MemberAxis axis in lstDoor)
                {
                    dX1 = Math.Min(dX1, Math.Min(axis.X1, axis.X2));
                    dX2 = Math.Max(dX2, Math.Max(axis.X1, axis.X2));
                    dY1 = Math.Min(dY1, Math.Min(axis.Y1, axis.Y2));
                    dY2 = Math.Max(dY2, Math.Max(axis.Y1, axis.Y2));
                }
                // Only the centre is used; the size of the box does not change the scale. Example:
                // walls spanning x 0 to 40000 and y 0 to 20000 give a centre of (20000, 10000),
                // which lands on pixel (512, 256).
                double[] ptCenter = new double[] { 0.5 * (dX1 + dX2), 0.5 * (dY1 + dY2) };

                int width = 1024;
                int height = 512;
                float penWidth = 7;

                // Integer division, which is exact for these even sizes: 512 and 256.
                double halfWidth = width / 2;
                double halfHeight = height / 2;
                // Fixed scale of 0.015 pixels per drawing unit: 1000 units become 15 pixels, and
                // the 1024 by 512 image covers about 68267 by 34133 units. Anything outside is
                // clipped, not rescaled.
                double dRatio = 0.015;
                // 生成图像
                Bitmap bitmap = new Bitmap(width, height);
                // Walls are drawn first, then doors, then windows, so where they overlap the later
                // category covers the earlier one on the white background.
                Graphics graphic = Graphics.FromImage(bitmap);
                graphic.Clear(Color.White);
                Pen penWall = new Pen(Color.FromArgb(132, 132, 132), penWidth);
                Pen penDoor = new Pen(Color.FromArgb(0, 255, 0), penWidth);
                // Doors and windows share one colour, so the image cannot tell them apart; only
                // ScaleDoors.dat and ScaleWindows.dat keep them separate.
                Pen penWindow = new Pen(Color.FromArgb(0, 255, 0), penWidth);
                // DrawAxisKernel fills these with pixel-space copies of each axis, in the order
                // the axes were read and with their IDs kept. They become the three Scale*.dat
                // files below.
                List<MemberAxis> lstWallsAxis = new List<MemberAxis>();
                List<MemberAxis> lstDoorsAxis = new List<MemberAxis>();
                List<MemberAxis> lstWindowsAxis = new List<MemberAxis>();


                // 墙
                DrawAxisKernel(lstWall, lstWallsAxis, halfWidth, halfHeight, dRatio, ptCenter, graphic, penWall);
                // 门
                DrawAxisKernel(lstDoor, lstDoorsAxis, halfWidth, halfHeight, dRatio, ptCenter, graphic, penDoor);
                // 窗
                DrawAxisKernel(lstWindow, lstWindowsAxis, halfWidth, halfHeight, dRatio, ptCenter, graphic, penWindow);

                // All drawing is finished at this point, so the Graphics object can be released
                // before the bitmap is saved.
                graphic.Dispose();

                // 输出
                string strImageName = strRoot + strFilePureName + ".png";
                // The image is saved in the root folder as <name>.png, next to the PostData folder
                // rather than inside it, which is where GetShearWallFromPNG opens it.
                bitmap.Save(strImageName, ImageFormat.Png);
                bitmap.Dispose(); penWall.Dispose(); penDoor.Dispose(); penWindow.Dispose();

                // 输出比例尺信息
                string strPostProcessDataName = strPath + "Scalar.dat"; // 输出后处理文件
                StreamWriter sw = new StreamWriter(strPostProcessDataName);
                // One line holds centre X, centre Y, width, height and scale in exponent form. A
                // pixel x maps back as (px - 512) / 0.015 + centre X. For example, with centre X
                // 20000, px 662 gives drawing x 30000.
                string strVal = string.Format("{0:E18},{1:E18},{2:D},{3:D},{4:E18}", ptCenter[0], ptCenter[1], width, height, dRatio);
                sw.WriteLine(strVal);
                sw.Close();

                // 输出墙、门、窗尺寸信息
                string strPostProcessDataNameWalls = strPath + "ScaleWalls.dat"; // 输出后处理文件
                string strPostProcessDataNameDoors = strPath + "ScaleDoors.dat"; // 输出后处理文件
                string strPostProcessDataNameWindows = strPath + "ScaleWindows.dat"; // 输出后处理文件
                // Each row is "ID,x1,y1,x2,y2", with the whole-number pixel values written in
                // exponent form. GetShearWallFromPNG loads ScaleWalls.dat row by row and looks
                // rows up by wall ID, so the row order must stay the order of lstWall.
                StreamWriter swWalls = new StreamWriter(strPostProcessDataNameWalls);
                foreach (MemberAxis axis in lstWallsAxis)
                {
                    strVal = string.Format("{0:D},{1:E18},{2:E18},{3:E18},{4:E18}", axis.ID, axis.X1, axis.Y1, axis.X2, axis.Y2);
                    swWalls.WriteLine(strVal);
                }
                swWalls.Close();
                StreamWriter swDoors = new StreamWriter(strPostProcessDataNameDoors);
                foreach (MemberAxis axis in lstDoorsAxis)
                {
                    strVal = string.Format("{0:D},{1:E18},{2:E18},{3:E18},{4:E18}", axis.ID, axis.X1, axis.Y1, axis.X2, axis.Y2);
                    swDoors.WriteLine(strVal);
                }
                swDoors.Close();
                StreamWriter swWindows = new StreamWriter(strPostProcessDataNameWindows);
                foreach (MemberAxis axis in lstWindowsAxis)
                {
                    strVal = string.Format("{0:D},{1:E18},{2:E18},{3:E18},{4:E18}", axis.ID, axis.X1, axis.Y1, axis.X2, axis.Y2);
                    swWindows.WriteLine(strVal);
                }
                swWindows.Close();
            }
        }

        /// <summary>
        /// Maps shear-wall segments, found by GANIOImgPostProcess in a chosen result image, back
        /// onto the wall axes of a gdt file. It writes them in pixel and drawing coordinates and
        /// draws them as lines on the GANIO_SHEARWALL layer. It reads &lt;name&gt;.png and
        /// PostData_&lt;name&gt;\ScaleWalls.dat, so ExportPNG must already have been run on the
        /// same gdt.
        /// </summary>
        [CommandMethod("GANIO", "GANGetShearWallFromPNG", "GANGetShearWallFromPNG", CommandFlags.Modal)]
        public void GetShearWallFromPNG()
        {
            // 选GDT文件打开
            Autodesk.AutoCAD.Windows.OpenFileDialog fileDlg = new Autodesk.AutoCAD.Windows.OpenFileDialog("请选择测试的gdt文件", "GANData", "gdt", "OpenFile", Autodesk.AutoCAD.Windows.OpenFileDialog.OpenFileDialogFlags.DoNotTransferRemoteFiles);
            DialogResult result = fileDlg.ShowDialog();

            if (result != DialogResult.OK)
                return;
            string strFilename = fileDlg.Filename;

            // Same folder scheme as ExportPNG: rootPath holds <name>.png and postpath holds the
            // .dat files.
            string path = System.IO.Path.GetDirectoryName(fileDlg.Filename);
            string pureName = Path.GetFileNameWithoutExtension(fileDlg.Filename);
            string rootPath = path + "\\" + pureName + "\\";
            string postpath = rootPath + "PostData_" + pureName + "\\";

            // 选AI结果图
            Autodesk.AutoCAD.Windows.OpenFileDialog imgDlg = new Autodesk.AutoCAD.Windows.OpenFileDialog("请选择StructGAN结果图片", "GANData", "png", "OpenFile", Autodesk.AutoCAD.Windows.OpenFileDialog.OpenFileDialogFlags.DoNotTransferRemoteFiles);
            // Cancelling the image dialog returns before anything is read or written.
            result = imgDlg.ShowDialog();
            if (result != DialogResult.OK)
                return;
            string strImage = imgDlg.Filename;

            // 图像处理获取剪力墙
            GANIOImgPostProcess postProcess = new GANIOImgPostProcess();
            postProcess.Setting.proj_name = pureName;
            postProcess.Setting.process_image_root = postpath;
            postProcess.ReadImg(rootPath + pureName + ".png",strImage);

            // 读取轴线数据
            List<MemberAxis> lstWall = new List<MemberAxis>();          // 墙
            List<MemberAxis> lstDoor = new List<MemberAxis>();          // 门
            List<MemberAxis> lstWindow = new List<MemberAxis>();        // 窗

            // Same parsing as ExportPNG, but only walls, doors and windows are collected;
            // *SHEARWALL and *BEAM set lst to null, so their records are skipped. lstWall keeps
            // file order, which the index lookups below rely on.
            StreamReader fileReader = new StreamReader(strFilename);
            List<MemberAxis> lst = null;

            while (!fileReader.EndOfStream)
            {
                string strLine = fileReader.ReadLine();
                if (strLine.Length == 0)
                {
                    continue;
                }
                if (strLine[0] == '*')
                {
                    if (strLine.ToUpper() == "*WALL")
                    {
                        lst = lstWall;
                    }
                    else if (strLine.ToUpper() == "*DOOR")
                    {
                        lst = lstDoor;
                    }
                    else if (strLine.ToUpper() == "*WINDOW")
                    {
                        lst = lstWindow;
                    }
                    else
                    {
                        lst = null;
                    }
                }
                else if (lst != null)
                {
                    string[] strData = strLine.Split(',');
                    if (strData.Length < 5) continue;
                    MemberAxis memberAxis = new MemberAxis();
                    memberAxis.ID = Convert.ToInt32(strData[0]);
                    memberAxis.X1 = Convert.ToDouble(strData[1]);
                    memberAxis.Y1 = Convert.ToDouble(strData[2]);
                    memberAxis.X2 = Convert.ToDouble(strData[3]);
                    memberAxis.Y2 = Convert.ToDouble(strData[4]);
                    lst.Add(memberAxis);
                }
            }
            fileReader.Close();

            // 读取墙图像坐标
            StreamReader srWallScale = new StreamReader(postpath + "ScaleWalls.dat");
            while (!srWallScale.EndOfStream)
            {
                string strLine = srWallScale.ReadLine();
                string[] strParts = strLine.Split(',');
                ImgLine imgLine = default(ImgLine);
                imgLine.id = Convert.ToInt32(strParts[0]);
                imgLine.x1 = Convert.ToInt32(Convert.ToDouble(strParts[1]));
                imgLine.y1 = Convert.ToInt32(Convert.ToDouble(strParts[2]));
                imgLine.x2 = Convert.ToInt32(Convert.ToDouble(strParts[3]));
                imgLine.y2 = Convert.ToInt32(Convert.ToDouble(strParts[4]));
                postProcess.plot_Wall_coords.Add(imgLine);
            }
            srWallScale.Close();

            // 获取图像中剪力墙
            postProcess.SeparateShearwall();

            // SeparateShearwall and GetImgShearWalls are called only after ReadImg and after
            // plot_Wall_coords is filled. The segments are then taken from Shearwall_xs first and
            // Shearwall_ys second; that combined order is the numbering used in
            // ScaleShearWall.dat.
            postProcess.GetImgShearWalls();

            List<ImgShearWall> lstImg = new List<ImgShearWall>();
            lstImg.AddRange(postProcess.Shearwall_xs);
            lstImg.AddRange(postProcess.Shearwall_ys);

            // 转换为墙轴线
            List<MemberAxis> lstShearWall = new List<MemberAxis>();
            // archi_id is used as a position in both lstWall and plot_Wall_coords. This holds
            // because ExportAxis numbers the records of each section 0, 1, 2 and so on in file
            // order, and ExportPNG keeps that order in ScaleWalls.dat.
            foreach (ImgShearWall imgShearWall in lstImg)
            {
                int id = imgShearWall.archi_id;
                MemberAxis wall = lstWall[id];
                ImgLine imgLine = postProcess.plot_Wall_coords[id];

                // dir 0 maps by pixel X. The segment ends become fractions of the wall's pixel X
                // span, which are applied to the wall's drawing X span, with Y taken from the wall
                // ends. Example: wall pixels x 100 to 300 and segment x 150 to 250 give 0.25 and
                // 0.75, so a wall from X 0 to 13333 yields a shear wall from X 3333 to 10000.
                if(imgShearWall.dir == 0)
                {
                    double d1 = (double)(imgShearWall.x1 - imgLine.x1) / (imgLine.x2 - imgLine.x1);
                    double d2 = (double)(imgShearWall.x2 - imgLine.x1) / (imgLine.x2 - imgLine.x1);
                    MemberAxis memberAxis = new MemberAxis();
                    memberAxis.X1 = wall.X1 + d1 * (wall.X2 - wall.X1);
                    memberAxis.Y1 = wall.Y1;
                    memberAxis.X2 = wall.X1 + d2 * (wall.X2 - wall.X1);
                    memberAxis.Y2 = wall.Y2;
                    lstShearWall.Add(memberAxis);
                }
                else if(imgShearWall.dir == 1)
                {
                    // dir 1 does the same with pixel Y and drawing Y, keeping the wall's X values;
                    // any other dir value adds nothing. Although DrawAxisKernel flips Y, image y1
                    // still belongs to the same wall end as drawing Y1, so the fractions line up.
                    double d1 = (double)(imgShearWall.y1 - imgLine.y1) / (imgLine.y2 - imgLine.y1);
                    double d2 = (double)(imgShearWall.y2 - imgLine.y1) / (imgLine.y2 - imgLine.y1);
                    MemberAxis memberAxis = new MemberAxis();
                    memberAxis.X1 = wall.X1;
                    memberAxis.Y1 = wall.Y1 + d1 * (wall.Y2 - wall.Y1);
                    memberAxis.X2 = wall.X2;
                    memberAxis.Y2 = wall.Y1 + d2 * (wall.Y2 - wall.Y1);
                    lstShearWall.Add(memberAxis);
                }
            }

            // 输出剪力墙
            StreamWriter swWalls = new StreamWriter(postpath + "ScaleShearWall.dat");
            // ScaleShearWall.dat gets the image-space segments in lstImg order, renumbered from 0.
            // ShearWall.dat gets the converted drawing-space axes in lstShearWall order. The two
            // files have the same row count only when every segment has dir 0 or 1.
            int nNumber = 0;
            foreach (ImgShearWall shearwall in lstImg)
            {
                string strVal = string.Format("{0:D},{1:E18},{2:E18},{3:E18},{4:E18}", nNumber, (double)shearwall.x1, (double)shearwall.y1, (double)shearwall.x2, (double)shearwall.y2);
                swWalls.WriteLine(strVal);
                nNumber++;
            }
            swWalls.Close();
            StreamWriter swShearWalls = new StreamWriter(postpath + "ShearWall.dat");
            nNumber = 0;
            foreach (MemberAxis axis in lstShearWall)
            {
                string strVal = string.Format("{0:D},{1:E18},{2:E18},{3:E18},{4:E18}", nNumber, axis.X1, axis.Y1, axis.X2, axis.Y2);
                swShearWalls.WriteLine(strVal);
                nNumber++;
            }
            swShearWalls.Close();

            // 画图
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Without an active document the command ends here, after both files have already been
            // written.
            Editor ed;
            if (doc != null)
            {
                ed = doc.Editor;
            }
            else
            {
                return;
            }
            Database db = doc.Database;
            // One transaction covers finding or creating the layer, the optional erasing and the
            // new lines; none of it is kept unless the Commit at the end is reached.
            Transaction acTrans = db.TransactionManager.StartTransaction();

            // The layer is found by a name match that ignores case. If it is missing, it is
            // created red with a lineweight of 0.35 mm.
            LayerTableRecord acLyrTblRec = null;
            LayerTable acLyrTbl = acTrans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
            foreach (ObjectId objid in acLyrTbl)
            {
                LayerTableRecord layer = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForRead);
                if (layer != null)
                {
                    if (layer.Name.ToUpper() == "GANIO_SHEARWALL")
                    {
                        acLyrTblRec = layer;
                    }
                }
            }
            // 创建剪力墙图层
            if (acLyrTblRec == null)
            {
                acLyrTblRec = new LayerTableRecord();
                acLyrTblRec.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Color.Red);
                acLyrTblRec.Name = "GANIO_SHEARWALL";
                acLyrTblRec.LineWeight = LineWeight.LineWeight035;
                acLyrTbl.UpgradeOpen();
                acLyrTbl.Add(acLyrTblRec);
                acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
            }
            // 询问是否清空图层
            result = MessageBox.Show("是否清空当前剪力墙图层？", "GANIO", MessageBoxButtons.YesNo);
            // Yes unlocks the layer and erases every entity on it in every block table record,
            // which covers model space, layouts and block definitions. An Erase that throws is
            // ignored, and the scan goes on.
            if (result == DialogResult.Yes)
            {
                // 清空已经绘制
                LayerTableRecord layer = acTrans.GetObject(acLyrTblRec.Id, OpenMode.ForWrite) as LayerTableRecord;
                layer.IsLocked = false;
                BlockTable table = acTrans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                foreach (ObjectId objid in table)
                {
                    BlockTableRecord btr = acTrans.GetObject(objid, OpenMode.ForRead) as BlockTableRecord;

                    foreach (ObjectId id in btr)
                    {
                        Entity ent = acTrans.GetObject(id, OpenMode.ForRead) as Entity;
                        if (ent.Layer == acLyrTblRec.Name)
                        {
                            ent.UpgradeOpen();
                            try
                            {
                                ent.Erase();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            // 添加对象
            using (BlockTableRecord acBlkTblRec = (BlockTableRecord)acTrans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite))
            {
                // Each converted axis becomes a Line at Z 0 in the current space, on the
                // shear-wall layer.
                foreach (MemberAxis axis in lstShearWall)
                {
                    Autodesk.AutoCAD.Geometry.Point3d pt1 = new Autodesk.AutoCAD.Geometry.Point3d(axis.X1, axis.Y1, 0);
                    Autodesk.AutoCAD.Geometry.Point3d pt2 = new Autodesk.AutoCAD.Geometry.Point3d(axis.X2, axis.Y2, 0);
                    Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(pt1, pt2);
                    line.Layer = acLyrTblRec.Name;
                    acBlkTblRec.AppendEntity(line);

                    acTrans.AddNewlyCreatedDBObject(line, true);
                }
            }

            acTrans.Commit();
        }

        /// <summary>
        /// 绘制轴线
        /// </summary>
        private bool DrawAxisKernel(List<MemberAxis> lstAxis, List<MemberAxis> lstScaleAxis, double dHalfWidth, double dHalfHeight, double dRatio, double[] ptCenter, Graphics graphic, Pen pen)
        {
            // Maps each axis to pixels, draws it with the given pen, and appends a copy holding
            // the same ID and the pixel coordinates to lstScaleAxis; the method always returns
            // true. Pixel x is (X - centre X) * ratio + half width, and pixel y is -(Y - centre Y)
            // * ratio + half height, the minus turning Y-up into image Y-down. The int cast
            // truncates toward zero. Example: centre (20000, 10000), ratio 0.015 and end (30000,
            // 15000) give (662, 181). Axes outside the image are still recorded, with out-of-range
            // or negative values.
            foreach (MemberAxis axis in lstAxis)
            {
                int x1 = (int)((axis.X1 - ptCenter[0]) * dRatio + dHalfWidth);
                int y1 = (int)(-(axis.Y1 - ptCenter[1]) * dRatio + dHalfHeight);
                int x2 = (int)((axis.X2 - ptCenter[0]) * dRatio + dHalfWidth);
                int y2 = (int)(-(axis.Y2 - ptCenter[1]) * dRatio + dHalfHeight);

                graphic.DrawLine(pen, x1, y1, x2, y2);

                MemberAxis newAxis = new MemberAxis();
                newAxis.ID = axis.ID;
                newAxis.X1 = x1;
                newAxis.Y1 = y1;
                newAxis.X2 = x2;
                newAxis.Y2 = y2;

                lstScaleAxis.Add(newAxis);
            }
            return true;
        }

        /// <summary>
        /// Each instance starts with a fresh GANIOFormSettingData, so settings last only as long as
        /// this instance.
        /// </summary>
        public GANIOCmds()
        {
            m_data = new GANIOFormSettingData();
        }

        /// <summary>
        /// Settings that GetAxis reads for layer names and wall limits; only Setting replaces them.
        /// </summary>
        private GANIOFormSettingData m_data { get; set; }

        [CommandMethod("GANIO", "GANSetting", "GANSetting", CommandFlags.Modal)]
        public void Setting()
        {
            // 显示设置窗口
            GANIOFormSetting frm = new GANIOFormSetting();
            // The form receives the current settings object. Any result other than Cancel stores
            // whatever the form's data property holds afterwards.
            frm.data = this.m_data;

            if (frm.ShowDialog() == DialogResult.Cancel)
                return;
            this.m_data = frm.data;
        }

        /// <summary>
        /// Builds centre-line axes from the selected entities on the configured layers and redraws
        /// them on GANIO_WALL, GANIO_SHEARWALL, GANIO_BEAM, GANIO_DOOR and GANIO_WINDOW, after
        /// erasing what those layers held. Walls, shear walls and beams go through
        /// GetWallAxisKernel. Doors and windows go through GetDoorWindowAxisKernel, which needs the
        /// wall and shear-wall results first.
        /// </summary>
        [CommandMethod("GANIO", "GANGetAxis", "GANGetAxis", CommandFlags.UsePickSet)]
        public void GetAxis()
        {
            GANIOFormSettingData data = m_data;
            // Each setting is a semicolon-separated list of layer names; for example,
            // "WALL;A-WALL" yields two names. They are compared with layer names without regard to
            // case.
            string[] wallLayerNames = data.WallEdgeLayerName.Split(';');
            string[] shearWallLayerNames = data.ShearWallEdgeLayerName.Split(';');
            string[] beamLayerNames = data.BeamEdgeLayerName.Split(';');
            string[] doorLayerNames = data.DoorLayerName.Split(';');
            string[] windowLayerNames = data.WindowLayerName.Split(';');

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed;
            if (doc != null)
            {
                ed = doc.Editor;
            }
            else
            {
                return;
            }

            // 选择对象
            PromptSelectionResult result = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetSelection();
            if (result.Status != PromptStatus.OK)
            {
                // 或者通过直接选取
                PromptSelectionOptions pso = new PromptSelectionOptions();
                pso.MessageForAdding = "\n请选择要生成墙、门、窗轴线数据的图素（仅考虑设置的图层内）: ";
                result = ed.GetSelection(pso);
            }
            if (result.Status == PromptStatus.OK)
            {
                Database acCurDb = doc.Database;

                // For each type, the ArrayList keeps the matched layer records so their colour can
                // be copied later. The dictionary keeps their exact names so that entity layers
                // can be tested for membership.
                ArrayList aryLayerWalls = new ArrayList();          // 墙轮廓线
                ArrayList aryLayerShearWalls = new ArrayList();     // 剪力墙轮廓线
                ArrayList aryLayerBeams = new ArrayList();          // 梁轮廓线
                ArrayList aryLayerDoors = new ArrayList();          // 门
                ArrayList aryLayerWindows = new ArrayList();        // 窗
                Dictionary<string, string> dicWallNames = new Dictionary<string, string>();
                Dictionary<string, string> dicShearWallNames = new Dictionary<string, string>();
                Dictionary<string, string> dicBeamNames = new Dictionary<string, string>();
                Dictionary<string, string> dicDoorNames = new Dictionary<string, string>();
                Dictionary<string, string> dicWindowNames = new Dictionary<string, string>();

                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();

                // 获取配置的图层
                LayerTable acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                // One layer can match several types. The dictionary stops the same layer being
                // added twice to one type when two configured names differ only in case.
                foreach (ObjectId objId in acLyrTbl)
                {
                    LayerTableRecord layer = (LayerTableRecord)acTrans.GetObject(objId, OpenMode.ForRead);
                    if (layer != null)
                    {
                        foreach (string str in wallLayerNames)
                        {
                            if (layer.Name.ToUpper() == str.ToUpper())
                            {
                                if (!dicWallNames.ContainsKey(layer.Name))
                                {
                                    aryLayerWalls.Add(layer);
                                    dicWallNames.Add(layer.Name, layer.Name);
                                }
                            }
                        }
                        foreach (string str in shearWallLayerNames)
                        {
                            if (layer.Name.ToUpper() == str.ToUpper())
                            {
                                if (!dicShearWallNames.ContainsKey(layer.Name))
                                {
                                    aryLayerShearWalls.Add(layer);
                                    dicShearWallNames.Add(layer.Name, layer.Name);
                                }
                            }
                        }
                        foreach (string str in beamLayerNames)
                        {
                            if (layer.Name.ToUpper() == str.ToUpper())
                            {
                                if (!dicBeamNames.ContainsKey(layer.Name))
                                {
                                    aryLayerBeams.Add(layer);
                                    dicBeamNames.Add(layer.Name, layer.Name);
                                }
                            }
                        }
                        foreach (string str in doorLayerNames)
                        {
                            if (layer.Name.ToUpper() == str.ToUpper())
                            {
                                if (!dicDoorNames.ContainsKey(layer.Name))
                                {
                                    aryLayerDoors.Add(layer);
                                    dicDoorNames.Add(layer.Name, layer.Name);
                                }
                            }
                        }
                        foreach (string str in windowLayerNames)
                        {
                            if (layer.Name.ToUpper() == str.ToUpper())
                            {
                                if (!dicWindowNames.ContainsKey(layer.Name))
                                {
                                    aryLayerWindows.Add(layer);
                                    dicWindowNames.Add(layer.Name, layer.Name);
                                }
                            }
                        }
                    }
                }

                // 枚举墙轴线 ===============================================
                ObjectId[] objIds = result.Value.GetObjectIds();

                // All three kernel calls share one transaction and the same selected ids. Each one
                // fills its own list of WallBeam results, a list of line copies and a list of
                // direction groups, all of which are disposed after drawing.
                ArrayList WallList = new ArrayList();
                ArrayList lstWallCurves = new ArrayList();
                ArrayList lstWallLines = new ArrayList();
                this.GetWallAxisKernel(acCurDb, acTrans, objIds, data, aryLayerWalls, dicWallNames, WallList, lstWallCurves, lstWallLines);

                ArrayList ShearWallList = new ArrayList();
                ArrayList lstShearWallCurves = new ArrayList();
                ArrayList lstShearWallLines = new ArrayList();
                this.GetWallAxisKernel(acCurDb, acTrans, objIds, data, aryLayerShearWalls, dicShearWallNames, ShearWallList, lstShearWallCurves, lstShearWallLines);

                ArrayList BeamList = new ArrayList();
                ArrayList lstBeamCurves = new ArrayList();
                ArrayList lstBeamLines = new ArrayList();
                this.GetWallAxisKernel(acCurDb, acTrans, objIds, data, aryLayerBeams, dicBeamNames, BeamList, lstBeamCurves, lstBeamLines);
                // The transaction is disposed without Commit, which aborts it. The exploded pieces
                // that the kernel appended to the current space are therefore rolled back, and
                // only the in-memory results survive.
                acTrans.Dispose();

                acTrans = acCurDb.TransactionManager.StartTransaction();
                ArrayList DoorList = new ArrayList();
                // Doors and windows are matched against the wall and shear-wall results only, not
                // against beams. Each pass gets its own transaction, which is discarded in the
                // same way.
                this.GetDoorWindowAxisKernel(acCurDb, acTrans, objIds, data, aryLayerDoors, dicDoorNames, WallList, ShearWallList, DoorList);
                acTrans.Dispose();

                acTrans = acCurDb.TransactionManager.StartTransaction();
                ArrayList WindowList = new ArrayList();
                this.GetDoorWindowAxisKernel(acCurDb, acTrans, objIds, data, aryLayerWindows, dicWindowNames, WallList, ShearWallList, WindowList);
                acTrans.Dispose();

                // 显示轴线
                acTrans = acCurDb.TransactionManager.StartTransaction();

                // 获取存在的图层
                LayerTableRecord acLyrTblRec_wall = null;
                // Existing output layers are looked up without regard to case, so they are reused
                // rather than added again.
                LayerTableRecord acLyrTblRec_shearwall = null;
                LayerTableRecord acLyrTblRec_beam = null;
                LayerTableRecord acLyrTblRec_door = null;
                LayerTableRecord acLyrTblRec_window = null;
                LayerTable acLyrTbl2 = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (ObjectId objId in acLyrTbl2)
                {
                    LayerTableRecord layer = (LayerTableRecord)acTrans.GetObject(objId, OpenMode.ForRead);
                    if (layer != null)
                    {
                        if (layer.Name.ToUpper() == "GANIO_WALL")
                        {
                            acLyrTblRec_wall = layer;
                        }
                        else if (layer.Name.ToUpper() == "GANIO_SHEARWALL")
                        {
                            acLyrTblRec_shearwall = layer;
                        }
                        else if (layer.Name.ToUpper() == "GANIO_BEAM")
                        {
                            acLyrTblRec_beam = layer;
                        }
                        else if (layer.Name.ToUpper() == "GANIO_DOOR")
                        {
                            acLyrTblRec_door = layer;
                        }
                        else if (layer.Name.ToUpper() == "GANIO_WINDOW")
                        {
                            acLyrTblRec_window = layer;
                        }
                    }
                }
                // 创建墙图层
                if (acLyrTblRec_wall == null && aryLayerWalls.Count > 0 )
                {
                    // An output layer is created only if at least one source layer of that type
                    // matched; it takes the colour of the first matched layer and a lineweight of
                    // 0.35 mm. A result list can only be non-empty when its source layers matched,
                    // so every record used when lines are added below is non-null.
                    acLyrTblRec_wall = new LayerTableRecord();
                    acLyrTblRec_wall.Color = (aryLayerWalls[0] as LayerTableRecord).Color;
                    acLyrTblRec_wall.Name = "GANIO_WALL";
                    acLyrTblRec_wall.LineWeight = LineWeight.LineWeight035;
                    acLyrTbl2.UpgradeOpen();
                    acLyrTbl2.Add(acLyrTblRec_wall);
                    acTrans.AddNewlyCreatedDBObject(acLyrTblRec_wall, true);
                }
                // 创建剪力墙图层
                if (acLyrTblRec_shearwall == null && aryLayerShearWalls.Count > 0)
                {
                    acLyrTblRec_shearwall = new LayerTableRecord();
                    acLyrTblRec_shearwall.Color = (aryLayerShearWalls[0] as LayerTableRecord).Color;
                    acLyrTblRec_shearwall.Name = "GANIO_SHEARWALL";
                    acLyrTblRec_shearwall.LineWeight = LineWeight.LineWeight035;
                    acLyrTbl2.UpgradeOpen();
                    acLyrTbl2.Add(acLyrTblRec_shearwall);
                    acTrans.AddNewlyCreatedDBObject(acLyrTblRec_shearwall, true);
                }
                // 创建梁图层
                if (acLyrTblRec_beam == null && aryLayerBeams.Count > 0)
                {
                    acLyrTblRec_beam = new LayerTableRecord();
                    acLyrTblRec_beam.Color = (aryLayerBeams[0] as LayerTableRecord).Color;
                    acLyrTblRec_beam.Name = "GANIO_BEAM";
                    acLyrTblRec_beam.LineWeight = LineWeight.LineWeight035;
                    acLyrTbl2.UpgradeOpen();
                    acLyrTbl2.Add(acLyrTblRec_beam);
                    acTrans.AddNewlyCreatedDBObject(acLyrTblRec_beam, true);
                }
                // 创建门图层
                if (acLyrTblRec_door == null && aryLayerDoors.Count > 0)
                {
                    acLyrTblRec_door = new LayerTableRecord();
                    acLyrTblRec_door.Color = (aryLayerDoors[0] as LayerTableRecord).Color;
                    acLyrTblRec_door.Name = "GANIO_DOOR";
                    acLyrTblRec_door.LineWeight = LineWeight.LineWeight035;
                    acLyrTbl2.UpgradeOpen();
                    acLyrTbl2.Add(acLyrTblRec_door);
                    acTrans.AddNewlyCreatedDBObject(acLyrTblRec_door, true);
                }
                // 创建窗图层
                if (acLyrTblRec_window == null && aryLayerWindows.Count > 0)
                {
                    acLyrTblRec_window = new LayerTableRecord();
                    acLyrTblRec_window.Color = (aryLayerWindows[0] as LayerTableRecord).Color;
                    acLyrTblRec_window.Name = "GANIO_WINDOW";
                    acLyrTblRec_window.LineWeight = LineWeight.LineWeight035;
                    acLyrTbl2.UpgradeOpen();
                    acLyrTbl2.Add(acLyrTblRec_window);
                    acTrans.AddNewlyCreatedDBObject(acLyrTblRec_window, true);
                }
                // 清空已经绘制
                {
                    // Each existing output layer is emptied before the new axes are added. If it
                    // is the current layer, layer "0" becomes current; then the layer is unlocked
                    // and every entity on it, in every block table record, is erased, with failing
                    // erases ignored.
                    ArrayList layers = new ArrayList();
                    layers.Add("GANIO_WALL");
                    layers.Add("GANIO_SHEARWALL");
                    layers.Add("GANIO_BEAM");
                    layers.Add("GANIO_DOOR");
                    layers.Add("GANIO_WINDOW");
                    foreach (string strLayer in layers)
                    {
                        // 清除图素
                        if (acLyrTbl2.Has(strLayer))
                        {
                            // 当前图层不能为待清空图层
                            ObjectId idLayer = acLyrTbl2[strLayer];
                            ObjectId idLayer0 = acLyrTbl2["0"];
                            if (acCurDb.Clayer == idLayer)
                            {
                                acCurDb.Clayer = idLayer0;
                            }

                            // 清空已经绘制
                            LayerTableRecord layer = acTrans.GetObject(idLayer, OpenMode.ForWrite) as LayerTableRecord;
                            layer.IsLocked = false;
                            BlockTable table = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                            foreach (ObjectId objid in table)
                            {
                                BlockTableRecord btr = acTrans.GetObject(objid, OpenMode.ForRead) as BlockTableRecord;

                                foreach (ObjectId id in btr)
                                {
                                    Entity ent = acTrans.GetObject(id, OpenMode.ForRead) as Entity;
                                    if (ent.Layer == strLayer)
                                    {
                                        ent.UpgradeOpen();
                                        try
                                        {
                                            ent.Erase();
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                // 添加对象
                using (BlockTableRecord acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForWrite))
                {
                    // The new lines copy the endpoints of the in-memory axes, so those axes can be
                    // disposed after the commit without affecting the drawing.
                    foreach (WallBeam axis in WallList)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(axis.Axis.StartPoint, axis.Axis.EndPoint);
                        line.Layer = acLyrTblRec_wall.Name;
                        acBlkTblRec.AppendEntity(line);
                        acTrans.AddNewlyCreatedDBObject(line, true);
                    }
                    foreach (WallBeam axis in ShearWallList)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(axis.Axis.StartPoint, axis.Axis.EndPoint);
                        line.Layer = acLyrTblRec_shearwall.Name;
                        acBlkTblRec.AppendEntity(line);
                        acTrans.AddNewlyCreatedDBObject(line, true);
                    }
                    foreach (WallBeam axis in BeamList)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(axis.Axis.StartPoint, axis.Axis.EndPoint);
                        line.Layer = acLyrTblRec_beam.Name;
                        acBlkTblRec.AppendEntity(line);
                        acTrans.AddNewlyCreatedDBObject(line, true);
                    }
                    foreach (DoorWindow axis in DoorList)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(axis.Axis.StartPoint, axis.Axis.EndPoint);
                        line.Layer = acLyrTblRec_door.Name;
                        acBlkTblRec.AppendEntity(line);
                        acTrans.AddNewlyCreatedDBObject(line, true);
                    }
                    foreach (DoorWindow axis in WindowList)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(axis.Axis.StartPoint, axis.Axis.EndPoint);
                        line.Layer = acLyrTblRec_window.Name;
                        acBlkTblRec.AppendEntity(line);
                        acTrans.AddNewlyCreatedDBObject(line, true);
                    }
                }

                // Only this transaction is committed, so layer creation, erasing and the new lines
                // become permanent together.
                acTrans.Commit();

                // 释放资源
                foreach (Autodesk.AutoCAD.DatabaseServices.Line obj in lstWallCurves)
                {
                    // These copies were never added to the database; disposing them releases the
                    // native objects behind them.
                    obj.Dispose();
                }
                // lstWallLines holds one ArrayList per direction group, each containing the lines
                // left after merging, pruning and splitting.
                foreach (ArrayList ary in lstWallLines)
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line obj in ary)
                    {
                        obj.Dispose();
                    }
                }
                foreach (WallBeam obj in WallList)
                {
                    // Every WallBeam owns its axis, its outline rectangle and four edge lines, all
                    // built in memory by GetWallAxisKernel.
                    obj.Axis.Dispose();                             // 轴线
                    obj.AxisPoly.Dispose();                         // 矩形
                    obj.LeftLineAxis.Dispose();                     // 左边轴线
                    obj.RightLineAxis.Dispose();                    // 右边轴线
                    obj.StartLineAxis.Dispose();                    // 端头
                    obj.EndLineAxis.Dispose();                      // 端头
                }

                foreach (Autodesk.AutoCAD.DatabaseServices.Line obj in lstShearWallCurves)
                {
                    obj.Dispose();
                }
                foreach (ArrayList ary in lstShearWallLines)
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line obj in ary)
                    {
                        obj.Dispose();
                    }
                }
                foreach (WallBeam obj in ShearWallList)
                {
                    obj.Axis.Dispose();                             // 轴线
                    obj.AxisPoly.Dispose();                         // 矩形
                    obj.LeftLineAxis.Dispose();                     // 左边轴线
                    obj.RightLineAxis.Dispose();                    // 右边轴线
                    obj.StartLineAxis.Dispose();                    // 端头
                    obj.EndLineAxis.Dispose();                      // 端头
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.Line obj in lstBeamCurves)
                {
                    obj.Dispose();
                }
                foreach (ArrayList ary in lstBeamLines)
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line obj in ary)
                    {
                        obj.Dispose();
                    }
                }
                foreach (WallBeam obj in BeamList)
                {
                    obj.Axis.Dispose();                             // 轴线
                    obj.AxisPoly.Dispose();                         // 矩形
                    obj.LeftLineAxis.Dispose();                     // 左边轴线
                    obj.RightLineAxis.Dispose();                    // 右边轴线
                    obj.StartLineAxis.Dispose();                    // 端头
                    obj.EndLineAxis.Dispose();                      // 端头
                }
                // A DoorWindow owns only its axis.
                foreach (DoorWindow obj in DoorList)
                {
                    obj.Axis.Dispose();                             // 轴线
                }
                foreach (DoorWindow obj in WindowList)
                {
                    obj.Axis.Dispose();                             // 轴线
                }

                // The string runs on the command line after this command ends; LWDISPLAY 1 turns
                // on lineweight display, so the 0.35 mm output layers show thicker.
                doc.SendStringToExecute("LWDISPLAY 1 ", true, false, false);
            }
        }

        /// <summary>
        /// Writes every selected Line on the GANIO_* layers to a gdt file, one section per layer,
        /// in the format that ExportPNG and GetShearWallFromPNG parse.
        /// </summary>
        [CommandMethod("GANIO", "GANExportAxis", "GANExportAxis", CommandFlags.UsePickSet)]
        public void ExportAxis()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed;
            if (doc != null)
            {
                ed = doc.Editor;
            }
            else
            {
                return;
            }

            // 选择对象
            PromptSelectionResult result = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetSelection();
            if (result.Status != PromptStatus.OK)
            {
                // 或者通过直接选取
                PromptSelectionOptions pso = new PromptSelectionOptions();
                pso.MessageForAdding = "\n请选择包含要输出的墙、门、窗轴线数据的图素: ";
                result = ed.GetSelection(pso);
            }
            if (result.Status == PromptStatus.OK)
            {
                using Transaction acTrans = doc.TransactionManager.StartTransaction();

                // The transaction only reads entities. Returning from inside it, as on a cancelled
                // save dialog, disposes it through the using declaration.
                try
                {
                    ObjectId[] ids = result.Value.GetObjectIds();

                    // 选择输出文件
                    Autodesk.AutoCAD.Windows.SaveFileDialog fileDlg = new Autodesk.AutoCAD.Windows.SaveFileDialog("请选择保存的文件路径及文件名", "GANData", "gdt", "SaveFile", Autodesk.AutoCAD.Windows.SaveFileDialog.SaveFileDialogFlags.DoNotTransferRemoteFiles);
                    DialogResult dlgResult = fileDlg.ShowDialog();

                    if (dlgResult != DialogResult.OK)
                        return;
                    string filename = fileDlg.Filename;  // 选择的gdt文件

                    // 遍历每个图素，获取各类轴线
                    System.Collections.ArrayList aryLayerWalls = new System.Collections.ArrayList();        // 墙
                    System.Collections.ArrayList aryLayerShearWalls = new System.Collections.ArrayList();   // 剪力墙
                    System.Collections.ArrayList aryLayerBeams = new System.Collections.ArrayList();        // 梁
                    System.Collections.ArrayList aryLayerDoors = new System.Collections.ArrayList();        // 门
                    System.Collections.ArrayList aryLayerWindows = new System.Collections.ArrayList();      // 窗

                    // Only Line entities count, and their layer names are compared without regard
                    // to case; entities on any other layer are ignored. Within a section, lines
                    // keep selection-set order.
                    foreach (ObjectId objId in ids)
                    {
                        Entity ent = (Entity)acTrans.GetObject(objId, OpenMode.ForRead);
                        if (ent is Autodesk.AutoCAD.DatabaseServices.Line)
                        {
                            if (ent.Layer.ToUpper() == "GANIO_WALL")
                            {
                                aryLayerWalls.Add(ent);
                            }
                            else if (ent.Layer.ToUpper() == "GANIO_SHEARWALL")
                            {
                                aryLayerShearWalls.Add(ent);
                            }
                            else if (ent.Layer.ToUpper() == "GANIO_BEAM")
                            {
                                aryLayerBeams.Add(ent);
                            }
                            else if (ent.Layer.ToUpper() == "GANIO_DOOR")
                            {
                                aryLayerDoors.Add(ent);
                            }
                            else if (ent.Layer.ToUpper() == "GANIO_WINDOW")
                            {
                                aryLayerWindows.Add(ent);
                            }
                        }
                    }

                    // 输出轴线
                    using StreamWriter fileWriter = new StreamWriter(filename);
                    // WriteLine of "\n*WALL" puts a blank line before each header, which the
                    // readers skip. Each record is "index,x1,y1,x2,y2", with the index restarting
                    // at 0 in every section; for example, a start X of 1000 is written as
                    // 1.0000000000000000E+003. Empty sections still get their header. The readers
                    // later use these indices as list positions.
                    string str;
                    int number;
                    str = string.Format("\n*WALL");
                    fileWriter.WriteLine(str);
                    number = 0;
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line ent in aryLayerWalls)
                    {
                        str = string.Format("{0:D},{1:E16},{2:E16},{3:E16},{4:E16}", number, ent.StartPoint.X, ent.StartPoint.Y, ent.EndPoint.X, ent.EndPoint.Y);
                        fileWriter.WriteLine(str);
                        number++;
                    }
                    str = string.Format("\n*SHEARWALL");
                    fileWriter.WriteLine(str);
                    number = 0;
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line ent in aryLayerShearWalls)
                    {
                        str = string.Format("{0:D},{1:E16},{2:E16},{3:E16},{4:E16}", number, ent.StartPoint.X, ent.StartPoint.Y, ent.EndPoint.X, ent.EndPoint.Y);
                        fileWriter.WriteLine(str);
                        number++;
                    }
                    str = string.Format("\n*BEAM");
                    fileWriter.WriteLine(str);
                    number = 0;
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line ent in aryLayerBeams)
                    {
                        str = string.Format("{0:D},{1:E16},{2:E16},{3:E16},{4:E16}", number, ent.StartPoint.X, ent.StartPoint.Y, ent.EndPoint.X, ent.EndPoint.Y);
                        fileWriter.WriteLine(str);
                        number++;
                    }
                    str = string.Format("\n*DOOR");
                    fileWriter.WriteLine(str);
                    number = 0;
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line ent in aryLayerDoors)
                    {
                        str = string.Format("{0:D},{1:E16},{2:E16},{3:E16},{4:E16}", number, ent.StartPoint.X, ent.StartPoint.Y, ent.EndPoint.X, ent.EndPoint.Y);
                        fileWriter.WriteLine(str);
                        number++;
                    }
                    str = string.Format("\n*WINDOW");
                    fileWriter.WriteLine(str);
                    number = 0;
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line ent in aryLayerWindows)
                    {
                        str = string.Format("{0:D},{1:E16},{2:E16},{3:E16},{4:E16}", number, ent.StartPoint.X, ent.StartPoint.Y, ent.EndPoint.X, ent.EndPoint.Y);
                        fileWriter.WriteLine(str);
                        number++;
                    }
                    fileWriter.Close();

                    acTrans.Commit();
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    // Only AutoCAD runtime exceptions are caught here; the message goes to the
                    // command line and the transaction is aborted. Exceptions of other types
                    // thrown while writing the file are not caught here.
                    ed.WriteMessage(ex.Message);
                    acTrans.Abort();
                }
            }
        }

        /// <summary>
        /// 生成墙外侧轮廓
        /// </summary>
        [CommandMethod("GANIO","GANWallAndOutWall","GANWallAndOutWall",CommandFlags.UsePickSet)]
        public void GANWallAndOutWall()
        {
            // Opens the GANIOwall window modally; the command returns when the window closes.
            GANIOwall obj = new GANIOwall();
            obj.ShowDialog();
        }

        /// <summary>
        /// Splits two crossing lines at their crossing point into four lines on their original
        /// layers and erases the two originals.
        /// </summary>
        [CommandMethod("GANIO", "GANBreakLine", "GANBreakLine", CommandFlags.UsePickSet)]
        public void BreakLine()
        {
            // Calling GetObject on an ObjectId opens the object in the top transaction started
            // below.
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult selResult = ed.GetSelection();
            List<Autodesk.AutoCAD.DatabaseServices.Line> lsLine = new List<Autodesk.AutoCAD.DatabaseServices.Line>();

            if (selResult.Status == PromptStatus.OK)
            {
                SelectionSet ss = selResult.Value;
                ObjectId[] ids = ss.GetObjectIds();

                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        Entity ent = (Entity)ids[i].GetObject(OpenMode.ForRead);
                        // Only lines off the shear-wall layer are broken.
                        if (ent.Layer != "GANIO_SHEARWALL" && ent is Autodesk.AutoCAD.DatabaseServices.Line)
                        {
                            lsLine.Add(( Autodesk.AutoCAD.DatabaseServices.Line)ent);
                        }
                    }
                    // Exactly two qualifying lines are needed; with none, or with any other count,
                    // a message is printed and nothing changes.
                    if (lsLine.Count == 0)
                    {
                        ed.WriteMessage("\n 未选择正确图层的直线");
                        return;
                    }
                    if (lsLine.Count != 2)
                    {
                        ed.WriteMessage("\n 请选择两条相交的直线");
                        return;
                    }

                    //两条直线打断
                    List<Autodesk.AutoCAD.DatabaseServices.Line> newLines = new List<Autodesk.AutoCAD.DatabaseServices.Line>();
                    Autodesk.AutoCAD.DatabaseServices.Line line1 = new Autodesk.AutoCAD.DatabaseServices.Line();
                    Autodesk.AutoCAD.DatabaseServices.Line line2 = new Autodesk.AutoCAD.DatabaseServices.Line();
                    Autodesk.AutoCAD.DatabaseServices.Line line3 = new Autodesk.AutoCAD.DatabaseServices.Line();
                    Autodesk.AutoCAD.DatabaseServices.Line line4 = new Autodesk.AutoCAD.DatabaseServices.Line();

                    Autodesk.AutoCAD.DatabaseServices.Line orgLine1 = lsLine[0];
                    Autodesk.AutoCAD.DatabaseServices.Line orgLine2 = lsLine[1];
                    // GetIntersection gives the crossing of the two infinite lines. For parallel
                    // or overlapping lines its divisor is zero and the result is infinite or NaN.
                    // That fails both distance checks, so such pairs end with the not-intersecting
                    // message.
                    Autodesk.AutoCAD.Geometry.Point3d ptInt = GetIntersection(orgLine1.StartPoint, orgLine1.EndPoint, orgLine2.StartPoint, orgLine2.EndPoint);

                    // Each check accepts the point if it lies within 1.0 drawing unit of the
                    // segment, so a crossing just past an end still counts.
                    bool b1 = GetPointIsInLine(ptInt, orgLine1.StartPoint, orgLine1.EndPoint, 1.0);
                    bool b2 = GetPointIsInLine(ptInt, orgLine2.StartPoint, orgLine2.EndPoint, 1.0);

                    // The crossing has to lie on both segments.
                    if (b1 == false || b2 == false)
                    {
                        ed.WriteMessage("\n 所选两条直线并未相交");
                        return;
                    }

                    // EraseEntity runs its own transaction nested inside acTrans, so the erase
                    // becomes permanent only when acTrans commits. The originals are still read
                    // afterwards for their points and layers.
                    EraseEntity(lsLine[0].ObjectId);
                    EraseEntity(lsLine[1].ObjectId);

                    // Each original is split into a start-to-crossing part and a crossing-to-end
                    // part. Example: (0,0)-(10,0) and (5,-5)-(5,5) cross at (5,0), giving
                    // (0,0)-(5,0), (5,0)-(10,0), (5,-5)-(5,0) and (5,0)-(5,5).
                    line1.StartPoint = orgLine1.StartPoint;
                    line1.EndPoint = ptInt;
                    line1.Layer = orgLine1.Layer;

                    line2.StartPoint = ptInt;
                    line2.EndPoint = orgLine1.EndPoint;
                    line2.Layer = orgLine1.Layer;

                    line3.StartPoint = orgLine2.StartPoint;
                    line3.EndPoint = ptInt;
                    line3.Layer = orgLine2.Layer;

                    line4.StartPoint = ptInt;
                    line4.EndPoint = orgLine2.EndPoint;
                    line4.Layer = orgLine2.Layer;

                    newLines.Add(line1);
                    newLines.Add(line2);
                    newLines.Add(line3);
                    newLines.Add(line4);

                    //两条直线删除和新增
                    Autodesk.AutoCAD.DatabaseServices.BlockTable blockTable = (Autodesk.AutoCAD.DatabaseServices.BlockTable)acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
                    // The four new lines always go to model space.
                    Autodesk.AutoCAD.DatabaseServices.BlockTableRecord blockTableRecord = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)acTrans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    for (int i = 0; i < newLines.Count; i++)
                    {
                        blockTableRecord.AppendEntity(newLines[i]);
                        acTrans.AddNewlyCreatedDBObject(newLines[i], true); 
                    }
                    acTrans.Commit();
                }
            }
         }

        /// <summary>
        /// 获取墙轴线
        /// </summary>
        private void GetWallAxisKernel(Autodesk.AutoCAD.DatabaseServices.Database acCurDb,
            Autodesk.AutoCAD.DatabaseServices.Transaction acTrans, ObjectId[] objIds, GANIOFormSettingData data,
            System.Collections.ArrayList aryLayerWalls, Dictionary<string, string> dicWallNames, 
            System.Collections.ArrayList WallList, System.Collections.ArrayList aryWallLines, System.Collections.ArrayList paraWallLineList)
        {
            // Builds wall axes from edge lines on the given layers. Lines are grouped by
            // direction, near-duplicates are merged, and stray pieces are removed or split at
            // crossings with other directions. Every parallel pair whose gap lies between
            // MinWallThick and MaxWallThick and whose overlap exceeds MinWallLen becomes a
            // WallBeam with its axis midway between the two lines. Axes are then cleaned and
            // extended to meet at corners, and each wall gets its outline. Results go to WallList;
            // aryWallLines and paraWallLineList hold in-memory lines for the caller to dispose.
            double gb_max_thick = data.MaxWallThick;       // 墙宽度上限
            double gb_min_thick = data.MinWallThick;       // 墙宽度下限
            double gb_min_len = data.MinWallLen;

            // paraWallValueList runs in step with paraWallLineList: for each direction group it
            // holds the signed offset of every line, at the same index as the line.
            // paraWallResultList collects the walls built from each group, and dels collects the
            // entities created by exploding.
            ArrayList paraWallValueList = new ArrayList();
            ArrayList paraWallResultList = new ArrayList();
            ArrayList dels = new ArrayList();
            // A zero pointer is passed as both graphics-system markers in every IntersectWith
            // call.
            IntPtr tempPointer = IntPtr.Zero;

            // 提取选择的对象
            if (aryLayerWalls.Count > 0)
            {
                // With no matching layers all processing is skipped and WallList stays empty, so
                // the outline loop after this block has nothing to do.
                ArrayList lstEntities = new ArrayList();
                foreach (ObjectId ibj in objIds)
                {
                    Entity ent = (Entity)acTrans.GetObject(ibj, OpenMode.ForRead);
                    lstEntities.Add(ent);
                }
                // 1、分解多段线为直线
                BlockTableRecord blockTableRecord = (BlockTableRecord)acTrans.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForWrite);
                // lstEntities grows while it is walked: exploded pieces are appended and reached
                // later, so nested blocks and polylines inside blocks are broken down too. Blocks
                // are exploded whatever their layer, but polylines only when on a wall layer. A
                // block that fails to explode contributes nothing.
                for (int i = 0; i < lstEntities.Count; i++)
                {
                    Entity ent = lstEntities[i] as Entity;
                    if (ent is BlockReference)
                    {
                        // 块
                        BlockReference blkRef = ent as BlockReference;
                        DBObjectCollection dbObjCol = new DBObjectCollection();
                        bool bExplodeSucceeded = true;
                        try
                        {
                            blkRef.Explode(dbObjCol);
                        }
                        catch
                        {
                            bExplodeSucceeded = false;
                        }
                        if (bExplodeSucceeded)
                        {
                            foreach (DBObject dbObj in dbObjCol)
                            {
                                Entity newEnt = (Entity)dbObj;
                                lstEntities.Add(newEnt);
                                // Pieces are appended to the current space so that they belong to
                                // this transaction. The caller disposes the transaction without
                                // committing, so they never stay in the drawing.
                                blockTableRecord.AppendEntity(newEnt);
                                acTrans.AddNewlyCreatedDBObject(newEnt, true);
                                dels.Add(newEnt);
                            }
                            dbObjCol.Dispose();
                        }
                    }
                    else if (dicWallNames.ContainsKey(ent.Layer) && ent is Autodesk.AutoCAD.DatabaseServices.Polyline)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Polyline pline = ent as Autodesk.AutoCAD.DatabaseServices.Polyline;
                        DBObjectCollection dbObjCol = new DBObjectCollection();
                        pline.Explode(dbObjCol);
                        foreach (DBObject dbObj in dbObjCol)
                        {
                            Entity newEnt = (Entity)dbObj;
                            lstEntities.Add(newEnt);
                            blockTableRecord.AppendEntity(newEnt);
                            acTrans.AddNewlyCreatedDBObject(newEnt, true);
                            dels.Add(newEnt);
                        }
                        dbObjCol.Dispose();
                    }
                }

                // 2、获取所有直线
                foreach (Entity ent in lstEntities)
                {
                    // Only Line entities on a wall layer and longer than 10 units are used. Each
                    // one is copied into a new Line outside the database, which later steps can
                    // move and dispose freely.
                    if (dicWallNames.ContainsKey(ent.Layer))
                    {
                        if (ent is Autodesk.AutoCAD.DatabaseServices.Line)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Line line1 = ent as Autodesk.AutoCAD.DatabaseServices.Line;
                            if (line1.Length > 10)
                            {
                                Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(line1.StartPoint, line1.EndPoint);
                                aryWallLines.Add(line);
                            }
                        }
                    }
                }
                // 3、预处理
                // 3-1、按方向对直线分组并排序
                Tolerance tol = new Tolerance(1.0, 1.0);
                // Each pass takes the first remaining line as Root and collects every remaining
                // line parallel to it, within a tolerance of 1.0, into one group; the group is
                // then removed from aryWallLines. The loop stops when fewer than two lines are
                // left, so a last single line never starts a group of its own.
                while (aryWallLines.Count >= 2)
                {
                    Autodesk.AutoCAD.DatabaseServices.Line Root = aryWallLines[0] as Autodesk.AutoCAD.DatabaseServices.Line;
                    Vector3d axis = Root.EndPoint - Root.StartPoint;
                    Vector3d v0 = axis.GetNormal();
                    aryWallLines.RemoveAt(0);
                    // A Root of zero length, under the same tolerance, is dropped without forming
                    // a group.
                    if (axis.IsZeroLength(tol))
                    {
                        continue;
                    }
                    System.Collections.ArrayList lines = new ArrayList();
                    System.Collections.ArrayList values = new ArrayList();
                    paraWallLineList.Add(lines);
                    paraWallValueList.Add(values);

                    lines.Add(Root);
                    values.Add((double)0);

                    //  查找平行线
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line other in aryWallLines)
                    {
                        if ((other.EndPoint - other.StartPoint).IsParallelTo(axis, tol))
                        {
                            // The value is the signed perpendicular distance of the line's start
                            // from Root's direction line, and lines on the left of Root get
                            // negative values. Example: Root (0,0)-(100,0) and a line starting at
                            // (0,200) give cross (0,0,200), so -200; a line starting at (0,-200)
                            // gives 200.
                            Vector3d adjoin_axis = other.StartPoint - Root.StartPoint;
                            Vector3d cross = v0.CrossProduct(adjoin_axis);
                            double length = cross.Length;
                            if (cross.Z >= 0)
                                length = -1 * length;
                            bool bInsert = false;
                            // Insertion keeps the group sorted by ascending offset, with Root
                            // fixed at 0.
                            for (int i = 0; i < lines.Count; i++)
                            {
                                if (length < ((double)values[i]))
                                {
                                    bInsert = true;
                                    lines.Insert(i, other);
                                    values.Insert(i, length);
                                    break;
                                }
                            }
                            if (!bInsert)
                            {
                                lines.Add(other);
                                values.Add(length);
                            }
                        }
                    }

                    // Root was already removed; removing it again does nothing.
                    foreach (Autodesk.AutoCAD.DatabaseServices.Line line in lines)
                    {
                        aryWallLines.Remove(line);
                    }

                    // 3-2、消除重复线
                    bool bBreakCopyWall = true;
                    // Lines in one group whose offsets differ by less than 1.0, and whose extents
                    // along line1 overlap or come within 1.0 of each other, are merged. line1 is
                    // stretched to cover both and line2 is removed. The scan repeats until a full
                    // pass finds nothing more to merge.
                    while (bBreakCopyWall)
                    {
                        bBreakCopyWall = false;

                        double dMinDis = 1.0;
                        for (int nCopyAxisLine1 = 0; nCopyAxisLine1 < lines.Count - 1; nCopyAxisLine1++)
                        {
                            for (int nCopyAxisLine2 = nCopyAxisLine1 + 1; nCopyAxisLine2 < lines.Count; nCopyAxisLine2++)
                            {
                                Autodesk.AutoCAD.DatabaseServices.Line line1 = lines[nCopyAxisLine1] as Autodesk.AutoCAD.DatabaseServices.Line;
                                Autodesk.AutoCAD.DatabaseServices.Line line2 = lines[nCopyAxisLine2] as Autodesk.AutoCAD.DatabaseServices.Line;

                                if (Math.Abs((double)values[nCopyAxisLine1] - (double)values[nCopyAxisLine2]) < dMinDis)
                                {
                                    Vector3d v = (line1.EndPoint - line1.StartPoint);
                                    double dLength = v.Length;
                                    v = v.GetNormal();
                                    Vector3d v1 = (line2.StartPoint - line1.StartPoint);
                                    // Example: line1 (0,0)-(100,0) and line2 (150,0.5)-(80,0.5)
                                    // give dStart 150 and dEnd 80, so they overlap and line1
                                    // becomes (0,0)-(150,0). Taking the min and max makes the
                                    // result independent of line2's direction. line1 keeps its
                                    // original offset value.
                                    double dStart = v1.DotProduct(v);
                                    Vector3d v2 = (line2.EndPoint - line1.StartPoint);
                                    double dEnd = v2.DotProduct(v);
                                    if (Math.Max(dStart, dEnd) < 0 - dMinDis || Math.Min(dStart, dEnd) > dLength + dMinDis)
                                    {
                                        continue;
                                    }
                                    bBreakCopyWall = true;
                                    double dMin = Math.Min(0, Math.Min(dStart, dEnd));
                                    double dMax = Math.Max(dLength, Math.Max(dStart, dEnd));
                                    Point3d ptMin = line1.StartPoint + v * dMin;
                                    Point3d ptMax = line1.StartPoint + v * dMax;
                                    line1.StartPoint = ptMin;
                                    line1.EndPoint = ptMax;
                                    // Removing line2 shifts the later indices, which is why both
                                    // loops break out and the scan restarts from the beginning.
                                    lines.RemoveAt(nCopyAxisLine2);
                                    values.RemoveAt(nCopyAxisLine2);
                                    line2.Dispose();
                                    break;
                                }
                            }
                            if (bBreakCopyWall)
                            {
                                break;
                            }
                        }
                    }
                }

                // 剔除两端均与其他方向墙线相接且中间无交点的线
                double dMinIntersect = 10.0;
                // Pruning: a line is removed when no line of another group crosses its interior
                // and both of its ends land on the middle of lines from other groups, more than 10
                // units from their ends.
                for (int i = 0; i < paraWallLineList.Count; i++)
                {
                    System.Collections.ArrayList pLines = paraWallLineList[i] as System.Collections.ArrayList;
                    System.Collections.ArrayList pVals = paraWallValueList[i] as System.Collections.ArrayList;

                    int j = 0;
                    while (j < pLines.Count)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line pLine = pLines[j] as Autodesk.AutoCAD.DatabaseServices.Line;

                        ArrayList iLines = new ArrayList();
                        ArrayList iVals = new ArrayList();
                        iLines.Add(pLine.StartPoint);
                        iLines.Add(pLine.EndPoint);
                        iVals.Add((double)0);
                        iVals.Add(pLine.Length);

                        bool hasLeft = false;
                        bool hasRight = false;
                        for (int m = 0; m < paraWallLineList.Count; m++)
                        {
                            if (i == m) continue;
                            System.Collections.ArrayList pLinesComp = paraWallLineList[m] as System.Collections.ArrayList;
                            foreach (Autodesk.AutoCAD.DatabaseServices.Line pLineComp in pLinesComp)
                            {
                                Point3dCollection pt3dCol = new Point3dCollection();
                                // A crossing on both lines counts. Otherwise the other line is
                                // extended, and that crossing counts only if it lies within 10
                                // units of one of the other line's ends. Such an extended crossing
                                // can add an interior point but never sets hasLeft or hasRight,
                                // because those need the point to be away from both ends of the
                                // other line.
                                pLine.IntersectWith(pLineComp, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                                if (pt3dCol.Count == 0)
                                {
                                    pLine.IntersectWith(pLineComp, Intersect.ExtendArgument, pt3dCol, tempPointer, tempPointer);
                                    if (pt3dCol.Count == 1)
                                    {
                                        Point3d pt3 = pt3dCol[0];
                                        double dm1 = (pt3 - pLineComp.StartPoint).Length;
                                        double dm2 = (pt3 - pLineComp.EndPoint).Length;
                                        if (dm1 > dMinIntersect && dm2 > dMinIntersect)
                                        {
                                            pt3dCol.Clear();
                                        }
                                    }
                                }
                                // hasRight marks that this line's end lies within 10 of a crossing
                                // that is away from both ends of the other line, a T-joint at the
                                // end; hasLeft marks the same at the start.
                                if (pt3dCol.Count == 1)
                                {
                                    Point3d pt3 = pt3dCol[0];
                                    double dmm = (pt3 - pLine.EndPoint).Length;
                                    if (dmm < dMinIntersect)
                                    {
                                        double dm1 = (pt3 - pLineComp.StartPoint).Length;
                                        double dm2 = (pt3 - pLineComp.EndPoint).Length;
                                        if (dm1 > dMinIntersect && dm2 > dMinIntersect)
                                            hasRight = true;
                                    }
                                    dmm = (pt3 - pLine.StartPoint).Length;
                                    if (dmm < dMinIntersect)
                                    {
                                        double dm1 = (pt3 - pLineComp.StartPoint).Length;
                                        double dm2 = (pt3 - pLineComp.EndPoint).Length;
                                        if (dm1 > dMinIntersect && dm2 > dMinIntersect)
                                            hasLeft = true;
                                    }
                                    // iVals holds sorted distances from the start, beginning with
                                    // 0 and the length. A crossing is inserted in order unless it
                                    // is within 10 of a value already there, so crossings near
                                    // either end add nothing. Example: length 1000 and crossings
                                    // at 5, 400 and 995 leave 0, 400 and 1000.
                                    for (int n = 0; n < iLines.Count; n++)
                                    {
                                        if (Math.Abs((double)iVals[n] - dmm) < dMinIntersect)
                                        {
                                            break;
                                        }
                                        if ((double)iVals[n] > dmm)
                                        {
                                            iLines.Insert(n, pt3);
                                            iVals.Insert(n, dmm);
                                            break;
                                        }
                                    }
                                }
                                pt3dCol.Clear();
                                pt3dCol.Dispose();
                            }
                        }
                        // More than two points means something crosses the interior, so the line
                        // stays. With only its two ends, the line stays unless both hasLeft and
                        // hasRight are set.
                        if (iLines.Count > 2)
                        {
                            j++;
                            continue;
                        }
                        if (iLines.Count == 2)
                        {
                            if (!hasLeft || !hasRight)
                            {
                                j++;
                                continue;
                            }
                        }
                        // The removed line is no longer referenced by its group, and j is not
                        // advanced because the next line has moved into slot j.
                        pLines.RemoveAt(j);
                        pVals.RemoveAt(j);
                        pLine.Dispose();
                    }
                }

                // 分离连接在一起的墙体
                {
                    // Splitting repeats until a full pass drops no gap, since new pieces can
                    // themselves need splitting.
                    bool bBreakError = true;
                    while (bBreakError)
                    {
                        bBreakError = false;
                        for (int i = 0; i < paraWallLineList.Count; i++)
                        {
                            System.Collections.ArrayList pLines = paraWallLineList[i] as System.Collections.ArrayList;
                            System.Collections.ArrayList pVals = paraWallValueList[i] as System.Collections.ArrayList;

                            int j = 0;
                            while (j < pLines.Count)
                            {
                                Autodesk.AutoCAD.DatabaseServices.Line pLine = pLines[j] as Autodesk.AutoCAD.DatabaseServices.Line;
                                double pVal = (double)pVals[j];

                                ArrayList iLines = new ArrayList();
                                ArrayList iVals = new ArrayList();
                                iLines.Add(pLine.StartPoint);
                                iLines.Add(pLine.EndPoint);
                                iVals.Add((double)0);
                                iVals.Add(pLine.Length);

                                bool hasLeft = false;
                                bool hasRight = false;
                                for (int m = 0; m < paraWallLineList.Count; m++)
                                {
                                    if (i == m) continue;
                                    System.Collections.ArrayList pLinesComp = paraWallLineList[m] as System.Collections.ArrayList;
                                    foreach (Autodesk.AutoCAD.DatabaseServices.Line pLineComp in pLinesComp)
                                    {
                                        Point3dCollection pt3dCol = new Point3dCollection();
                                        pLine.IntersectWith(pLineComp, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                                        if (pt3dCol.Count == 0)
                                        {
                                            pLine.IntersectWith(pLineComp, Intersect.ExtendArgument, pt3dCol, tempPointer, tempPointer);
                                            if (pt3dCol.Count == 1)
                                            {
                                                Point3d pt3 = pt3dCol[0];
                                                double dm1 = (pt3 - pLineComp.StartPoint).Length;
                                                double dm2 = (pt3 - pLineComp.EndPoint).Length;
                                                if (dm1 > dMinIntersect && dm2 > dMinIntersect)
                                                {
                                                    pt3dCol.Clear();
                                                }
                                            }
                                        }
                                        if (pt3dCol.Count == 1)
                                        {
                                            Point3d pt3 = pt3dCol[0];
                                            double dmm = (pt3 - pLine.EndPoint).Length;
                                            if (dmm < dMinIntersect)
                                            {
                                                double dm1 = (pt3 - pLineComp.StartPoint).Length;
                                                double dm2 = (pt3 - pLineComp.EndPoint).Length;
                                                if (dm1 > dMinIntersect && dm2 > dMinIntersect)
                                                    hasRight = true;
                                            }
                                            dmm = (pt3 - pLine.StartPoint).Length;
                                            if (dmm < dMinIntersect)
                                            {
                                                double dm1 = (pt3 - pLineComp.StartPoint).Length;
                                                double dm2 = (pt3 - pLineComp.EndPoint).Length;
                                                if (dm1 > dMinIntersect && dm2 > dMinIntersect)
                                                    hasLeft = true;
                                            }
                                            for (int n = 0; n < iLines.Count; n++)
                                            {
                                                if (Math.Abs((double)iVals[n] - dmm) < dMinIntersect)
                                                {
                                                    break;
                                                }
                                                if ((double)iVals[n] > dmm)
                                                {
                                                    iLines.Insert(n, pt3);
                                                    iVals.Insert(n, dmm);
                                                    break;
                                                }
                                            }
                                        }
                                        pt3dCol.Clear();
                                        pt3dCol.Dispose();
                                    }
                                }

                                // 分离墙体
                                if (iLines.Count % 2 == 0)
                                {
                                    // A line with an even number of points is split when it has
                                    // T-joints at both ends or at neither. A line with an odd
                                    // number of points is split when it has a T-joint at exactly
                                    // one end. All other lines are left whole.
                                    if (!(hasLeft && !hasRight || !hasLeft && hasRight))
                                    {
                                        pLines.RemoveAt(j);
                                        pVals.RemoveAt(j);
                                        pLine.Dispose();

                                        int nOffset = -1;
                                        // 查找需要删除的线段
                                        System.Collections.ArrayList lstBreak = new ArrayList();
                                        // The gaps between consecutive points alternate between
                                        // marked and unmarked, starting marked when the start is a
                                        // T-joint, and a marked gap shorter than MaxWallThick is
                                        // dropped. Example: points 0, 150 and 1000 with hasLeft
                                        // only and MaxWallThick 300 mark the gap 0 to 150, which
                                        // is dropped because 150 < 300; the line becomes 150 to
                                        // 1000.
                                        bool bFlagBreak = hasLeft;
                                        for (int m = 1; m < iLines.Count; m++)
                                        {
                                            if (bFlagBreak == true)
                                            {
                                                if ((double)iVals[m] - (double)iVals[m - 1] < gb_max_thick)
                                                {
                                                    lstBreak.Add(true);
                                                    bBreakError = true;
                                                }
                                                else lstBreak.Add(false);
                                            }
                                            else
                                                lstBreak.Add(false);
                                            bFlagBreak = !bFlagBreak;
                                        }
                                        // Each run of kept gaps becomes one new line, from its
                                        // first point to the point where the next dropped gap
                                        // starts, or to the last point. Example: points 0, 200,
                                        // 800 and 1000 with T-joints at both ends drop 0–200 and
                                        // 800–1000 and leave 200 to 800. New pieces keep the old
                                        // line's offset.
                                        for (int m = 0; m < lstBreak.Count; m++)
                                        {
                                            if ((bool)lstBreak[m] == true)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                Autodesk.AutoCAD.DatabaseServices.Line newLine = new Autodesk.AutoCAD.DatabaseServices.Line();
                                                newLine.StartPoint = (Point3d)iLines[m];
                                                bool bFind = false;
                                                for (m = m + 1; m < lstBreak.Count; m++)
                                                {
                                                    if ((bool)lstBreak[m] == true)
                                                    {
                                                        bFind = true;
                                                        break;
                                                    }
                                                }
                                                if (bFind) newLine.EndPoint = (Point3d)iLines[m];
                                                else newLine.EndPoint = (Point3d)iLines[iLines.Count - 1];
                                                pLines.Insert(j, newLine);
                                                pVals.Insert(j, pVal);
                                                nOffset++;
                                            }
                                        }
                                        // Pieces are inserted at j one after another, and nOffset
                                        // counts them minus one, so together with the j++ below
                                        // the loop moves past all of them. If every gap was
                                        // dropped, nOffset is -1 and the next line now sits at j.
                                        j += nOffset;
                                    }
                                }
                                else
                                {
                                    // The odd-count case uses the same splitting steps.
                                    if (hasLeft && !hasRight || !hasLeft && hasRight)
                                    {
                                        pLines.RemoveAt(j);
                                        pVals.RemoveAt(j);
                                        pLine.Dispose();

                                        int nOffset = -1;
                                        // 查找需要删除的线段
                                        System.Collections.ArrayList lstBreak = new ArrayList();
                                        bool bFlagBreak = hasLeft;

                                        for (int m = 1; m < iLines.Count; m++)
                                        {
                                            if (bFlagBreak == true)
                                            {
                                                if ((double)iVals[m] - (double)iVals[m - 1] < gb_max_thick)
                                                {
                                                    lstBreak.Add(true);
                                                    bBreakError = true;
                                                }
                                                else lstBreak.Add(false);
                                            }
                                            else
                                                lstBreak.Add(false);
                                            bFlagBreak = !bFlagBreak;
                                        }
                                        for (int m = 0; m < lstBreak.Count; m++)
                                        {
                                            if ((bool)lstBreak[m] == true)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                Autodesk.AutoCAD.DatabaseServices.Line newLine = new Autodesk.AutoCAD.DatabaseServices.Line();
                                                newLine.StartPoint = (Point3d)iLines[m];
                                                bool bFind = false;
                                                for (m = m + 1; m < lstBreak.Count; m++)
                                                {
                                                    if ((bool)lstBreak[m] == true)
                                                    {
                                                        bFind = true;
                                                        break;
                                                    }
                                                }
                                                if (bFind) newLine.EndPoint = (Point3d)iLines[m];
                                                else newLine.EndPoint = (Point3d)iLines[iLines.Count - 1];
                                                pLines.Insert(j, newLine);
                                                pVals.Insert(j, pVal);
                                                nOffset++;
                                            }
                                        }
                                        j += nOffset;
                                    }
                                }

                                j++;
                            }
                        }
                    }
                }

                // 4、构建墙体
                for (int i = 0; i < paraWallLineList.Count; i++)
                {
                    // Every pair of lines in one group whose spacing lies between MinWallThick and
                    // MaxWallThick, and whose overlap along line1 is longer than MinWallLen,
                    // yields a wall. A line can pair with several others.
                    System.Collections.ArrayList pLines = paraWallLineList[i] as System.Collections.ArrayList;

                    System.Collections.ArrayList pParaResult = new ArrayList();

                    // 生成墙轴线
                    for (int j = 0; j < pLines.Count; j++)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line line1 = pLines[j] as Autodesk.AutoCAD.DatabaseServices.Line;

                        Vector3d firstaxis = line1.EndPoint - line1.StartPoint;
                        double L1 = firstaxis.Length;
                        Vector3d unit1 = firstaxis.GetNormal();

                        for (int k = j + 1; k < pLines.Count; k++)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Line line2 = pLines[k] as Autodesk.AutoCAD.DatabaseServices.Line;

                            // The length of the cross product with a unit vector is the
                            // perpendicular distance of line2 from line1.
                            Vector3d axis = line2.StartPoint - line1.StartPoint;
                            Vector3d cross = unit1.CrossProduct(axis);
                            double d = cross.Length;

                            if (d < gb_min_thick)
                                continue;
                            if (d > gb_max_thick)
                                continue;

                            double dStart = unit1.DotProduct(line2.StartPoint - line1.StartPoint);
                            double dEnd = unit1.DotProduct(line2.EndPoint - line1.StartPoint);

                            // The overlap is line2's projection clamped to line1's own extent,
                            // from 0 to L1.
                            double dOverlapEnd = Math.Min(Math.Max(dStart, dEnd), L1);
                            double dOverlapStart = Math.Max(Math.Min(dStart, dEnd), 0);

                            // 丢弃短轴线
                            if (dOverlapEnd - dOverlapStart <= gb_min_len)
                                continue;

                            // axis1 is the perpendicular step from line1 to line2, so the axis
                            // runs halfway between them over the overlap. Example: line1
                            // (0,0)-(3000,0) and line2 (500,200)-(4000,200) give a gap of 200, an
                            // overlap from 500 to 3000, and an axis (500,100)-(3000,100) with VecO
                            // (0,1) and thickness 200.
                            Vector3d axis1 = (axis - dStart * unit1);
                            Point3d ptStart = line1.StartPoint + dOverlapStart * unit1 + axis1 * 0.5;
                            Point3d ptEnd = line1.StartPoint + dOverlapEnd * unit1 + axis1 * 0.5;

                            Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(ptStart, ptEnd);
                            WallBeam wall = new WallBeam();
                            wall.Axis = line;
                            wall.LeftLineOrg = line1;
                            wall.RightLineOrg = line2;
                            wall.VecO = axis1.GetNormal();

                            wall.Thick = d;
                            // SN is the wall's position in WallList when it is created, and it
                            // stays a unique key after other walls are removed; the second check
                            // below keys its dictionaries on it.
                            wall.SN = WallList.Count;
                            WallList.Add(wall);
                            pParaResult.Add(wall);
                        }
                    }
                    // Only groups that produced at least one wall take part in the checks below.
                    if (pParaResult.Count > 0)
                        paraWallResultList.Add(pParaResult);
                }

                //4、验证墙体正确性
                bool bBreakVerify = false;
                // First check, repeated until a pass removes nothing: for walls from different
                // groups whose axes cross or nearly meet, a wall is removed when one of its edge
                // lines meets both edge lines of the other wall at their ends (within 1.0) while
                // its other edge line misses at least one of them.
                while (!bBreakVerify)
                {
                    bBreakVerify = true;
                    for (int m = 0; m < paraWallResultList.Count; m++)
                    {
                        for (int n = m + 1; n < paraWallResultList.Count; n++)
                        {
                            System.Collections.ArrayList ar1 = paraWallResultList[m] as System.Collections.ArrayList;
                            System.Collections.ArrayList ar2 = paraWallResultList[n] as System.Collections.ArrayList;

                            for (int i = 0; i < ar1.Count; i++)
                            {
                                WallBeam wall_i = ar1[i] as WallBeam;
                                bool bRemoveLJ = false;
                                for (int j = 0; j < ar2.Count; j++)
                                {
                                    WallBeam wall_j = ar2[j] as WallBeam;

                                    Point3dCollection pt3dCol = new Point3dCollection();
                                    // A direct crossing is tried first. Next, wall_j's axis is
                                    // extended, and the point is accepted if it lies within half
                                    // of MaxWallThick of one of its ends (bExpandWall 1). Only if
                                    // that gave no point at all is wall_i's axis extended under
                                    // the same limit (bExpandWall 2).
                                    wall_i.Axis.IntersectWith(wall_j.Axis, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);

                                    int bExpandWall = 0;

                                    if (pt3dCol.Count == 0)
                                    {
                                        wall_i.Axis.IntersectWith(wall_j.Axis, Intersect.ExtendArgument, pt3dCol, tempPointer, tempPointer);
                                        if (pt3dCol.Count == 1)
                                        {
                                            Point3d pt3 = pt3dCol[0];
                                            double dm1 = (pt3 - wall_j.Axis.StartPoint).Length;
                                            double dm2 = (pt3 - wall_j.Axis.EndPoint).Length;
                                            // 红线再延长已经不合适，会将闭合区域拉伸严重
                                            if (dm1 > gb_max_thick/2 && dm2 > gb_max_thick/2)
                                            {
                                                pt3dCol.Clear();
                                            }
                                            else
                                            {
                                                bExpandWall = 1;
                                            }
                                        }
                                        else if (pt3dCol.Count == 0)
                                        {
                                            wall_i.Axis.IntersectWith(wall_j.Axis, Intersect.ExtendThis, pt3dCol, tempPointer, tempPointer);
                                            if (pt3dCol.Count == 1)
                                            {
                                                Point3d pt3 = pt3dCol[0];
                                                double dm1 = (pt3 - wall_i.Axis.StartPoint).Length;
                                                double dm2 = (pt3 - wall_i.Axis.EndPoint).Length;
                                                // 红线再延长已经不合适，会将闭合区域拉伸严重
                                                if (dm1 > gb_max_thick / 2 && dm2 > gb_max_thick / 2)
                                                {
                                                    pt3dCol.Clear();
                                                }
                                                else
                                                {
                                                    bExpandWall = 2;
                                                }
                                            }
                                        }
                                    }

                                    // Each lendiff is the smallest distance between an end of one
                                    // of wall_i's edge lines and an end of one of wall_j's: 1 is
                                    // left–left, 2 left–right, 3 right–left and 4 right–right.
                                    if (pt3dCol.Count == 1)
                                    {
                                        // 是否是一个墙体的左右轮廓相邻
                                        double lendiff1 = Math.Min(Math.Min((wall_i.LeftLineOrg.StartPoint - wall_j.LeftLineOrg.StartPoint).Length, (wall_i.LeftLineOrg.EndPoint - wall_j.LeftLineOrg.StartPoint).Length),
                                            Math.Min((wall_i.LeftLineOrg.StartPoint - wall_j.LeftLineOrg.EndPoint).Length, (wall_i.LeftLineOrg.EndPoint - wall_j.LeftLineOrg.EndPoint).Length));
                                        double lendiff2 = Math.Min(Math.Min((wall_i.LeftLineOrg.StartPoint - wall_j.RightLineOrg.StartPoint).Length, (wall_i.LeftLineOrg.EndPoint - wall_j.RightLineOrg.StartPoint).Length),
                                            Math.Min((wall_i.LeftLineOrg.StartPoint - wall_j.RightLineOrg.EndPoint).Length, (wall_i.LeftLineOrg.EndPoint - wall_j.RightLineOrg.EndPoint).Length));
                                        double lendiff3 = Math.Min(Math.Min((wall_i.RightLineOrg.StartPoint - wall_j.LeftLineOrg.StartPoint).Length, (wall_i.RightLineOrg.EndPoint - wall_j.LeftLineOrg.StartPoint).Length),
                                            Math.Min((wall_i.RightLineOrg.StartPoint - wall_j.LeftLineOrg.EndPoint).Length, (wall_i.RightLineOrg.EndPoint - wall_j.LeftLineOrg.EndPoint).Length));
                                        double lendiff4 = Math.Min(Math.Min((wall_i.RightLineOrg.StartPoint - wall_j.RightLineOrg.StartPoint).Length, (wall_i.RightLineOrg.EndPoint - wall_j.RightLineOrg.StartPoint).Length),
                                            Math.Min((wall_i.RightLineOrg.StartPoint - wall_j.RightLineOrg.EndPoint).Length, (wall_i.RightLineOrg.EndPoint - wall_j.RightLineOrg.EndPoint).Length));
                                        // 不能设置太大，否则求交区域拉伸太大
                                        double dminintersect = 1.0;

                                        // For a direct crossing, the wall whose nearer axis end
                                        // lies farther from the crossing is the one removed if
                                        // both rules fire.
                                        if (bExpandWall == 0)
                                        {
                                            Point3d pt3 = pt3dCol[0];
                                            double dm1 = Math.Min((pt3 - wall_i.Axis.StartPoint).Length, (pt3 - wall_i.Axis.EndPoint).Length);
                                            double dm2 = Math.Min((pt3 - wall_j.Axis.StartPoint).Length, (pt3 - wall_j.Axis.EndPoint).Length);
                                            if (dm1 > dm2)
                                                bExpandWall = 1;
                                            else
                                                bExpandWall = 2;
                                        }

                                        // bRemoveLJ marks wall_i: one of its edge lines meets both
                                        // of wall_j's edge lines while its other edge line misses
                                        // at least one of them. bRemoveRJ applies the same test to
                                        // wall_j.
                                        if (lendiff1 < dminintersect && lendiff2 < dminintersect && (lendiff3 >= dminintersect || lendiff4 >= dminintersect))
                                        {
                                            bRemoveLJ = true;
                                        }
                                        if (lendiff3 < dminintersect && lendiff4 < dminintersect && (lendiff1 >= dminintersect || lendiff2 >= dminintersect))
                                        {
                                            bRemoveLJ = true;
                                        }
                                        bool bRemoveRJ = false;
                                        if (lendiff1 < dminintersect && lendiff3 < dminintersect && (lendiff2 >= dminintersect || lendiff4 >= dminintersect))
                                        {
                                            bRemoveRJ = true;
                                        }
                                        if (lendiff2 < dminintersect && lendiff4 < dminintersect && (lendiff1 >= dminintersect || lendiff3 >= dminintersect))
                                        {
                                            bRemoveRJ = true;
                                        }
                                        // If both walls are marked, bExpandWall decides: 1 removes
                                        // only wall_i and 2 removes only wall_j.
                                        if (bRemoveLJ && bRemoveRJ)
                                        {
                                            if (bExpandWall == 1)
                                            {
                                                bRemoveRJ = false;
                                            }
                                            else if (bExpandWall == 2)
                                            {
                                                bRemoveLJ = false;
                                            }
                                        }

                                        // A removed wall leaves its group and WallList, and its
                                        // axis is disposed; the pass is flagged so that the whole
                                        // check runs again.
                                        if (bRemoveLJ)
                                        {
                                            ar1.Remove(wall_i);
                                            WallList.Remove(wall_i);
                                            wall_i.Axis.Dispose();
                                            bBreakVerify = false;
                                        }
                                        if (bRemoveRJ)
                                        {
                                            ar2.Remove(wall_j);
                                            WallList.Remove(wall_j);
                                            wall_j.Axis.Dispose();
                                            bBreakVerify = false;
                                        }
                                    }
                                    pt3dCol.Clear();
                                    pt3dCol.Dispose();
                                    if (bRemoveLJ)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Second check, also repeated until stable: walls from different groups whose edge
                // lines touch or meet at their ends get their axes extended to a common crossing.
                // dicNumVerify holds the SNs to look at; the first pass holds all of them, and
                // later passes hold only the walls extended in the pass before.
                Dictionary<int, int> dicNumVerify = new Dictionary<int, int>();
                for (int m = 0; m < paraWallResultList.Count; m++)
                {
                    System.Collections.ArrayList ar1 = paraWallResultList[m] as System.Collections.ArrayList;
                    foreach (WallBeam wall_i in ar1)
                    {
                        dicNumVerify.Add(wall_i.SN, 0);
                    }
                }
                bBreakVerify = false;
                while (!bBreakVerify)
                {
                    Dictionary<int, int> dicNumVerifyTemp = new Dictionary<int, int>();
                    bBreakVerify = true;
                    for (int m = 0; m < paraWallResultList.Count; m++)
                    {
                        for (int n = m + 1; n < paraWallResultList.Count; n++)
                        {
                            System.Collections.ArrayList ar1 = paraWallResultList[m] as System.Collections.ArrayList;
                            System.Collections.ArrayList ar2 = paraWallResultList[n] as System.Collections.ArrayList;

                            for (int i = 0; i < ar1.Count; i++)
                            {
                                WallBeam wall_i = ar1[i] as WallBeam;

                                for (int j = 0; j < ar2.Count; j++)
                                {
                                    WallBeam wall_j = ar2[j] as WallBeam;
                                    // A pair is skipped only when neither wall is in the current
                                    // set.
                                    if (!dicNumVerify.ContainsKey(wall_i.SN) && !dicNumVerify.ContainsKey(wall_j.SN)) continue;

                                    bool bQJ = false;

                                    // 检测部分重合
                                    Point3dCollection pt3dCol = new Point3dCollection();

                                    // 询问重合
                                    if (bQJ == false)
                                    {
                                        // The four edge-line pairings are tried in turn. A pairing
                                        // counts as connected if the lines cross, or if their
                                        // fully extended lines cross within 1.0 of an end of each.
                                        wall_i.LeftLineOrg.IntersectWith(wall_j.LeftLineOrg, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                                        if (pt3dCol.Count > 0)
                                            bQJ = true;
                                        else
                                        {
                                            pt3dCol.Clear();
                                            wall_i.LeftLineOrg.IntersectWith(wall_j.LeftLineOrg, Intersect.ExtendBoth, pt3dCol, tempPointer, tempPointer);
                                            if (pt3dCol.Count > 0)
                                            {
                                                Point3d pt3 = pt3dCol[0];
                                                int nCntTemp = 0;
                                                double dm1 = (pt3 - wall_i.LeftLineOrg.StartPoint).Length;
                                                double dm2 = (pt3 - wall_i.LeftLineOrg.EndPoint).Length;
                                                if (dm1 < 1 || dm2 < 1) nCntTemp++;
                                                dm1 = (pt3 - wall_j.LeftLineOrg.StartPoint).Length;
                                                dm2 = (pt3 - wall_j.LeftLineOrg.EndPoint).Length;
                                                if (dm1 < 1 || dm2 < 1) nCntTemp++;

                                                if (nCntTemp == 2)
                                                    bQJ = true;
                                            }
                                        }
                                        pt3dCol.Clear();
                                    }
                                    // 询问重合
                                    if (bQJ == false)
                                    {
                                        wall_i.RightLineOrg.IntersectWith(wall_j.RightLineOrg, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                                        if (pt3dCol.Count > 0)
                                            bQJ = true;
                                        else
                                        {
                                            pt3dCol.Clear();
                                            wall_i.RightLineOrg.IntersectWith(wall_j.RightLineOrg, Intersect.ExtendBoth, pt3dCol, tempPointer, tempPointer);
                                            if (pt3dCol.Count > 0)
                                            {
                                                Point3d pt3 = pt3dCol[0];

                                                int nCntTemp = 0;
                                                double dm1 = (pt3 - wall_i.RightLineOrg.StartPoint).Length;
                                                double dm2 = (pt3 - wall_i.RightLineOrg.EndPoint).Length;
                                                if (dm1 < 1 || dm2 < 1) nCntTemp++;
                                                dm1 = (pt3 - wall_j.RightLineOrg.StartPoint).Length;
                                                dm2 = (pt3 - wall_j.RightLineOrg.EndPoint).Length;
                                                if (dm1 < 1 || dm2 < 1) nCntTemp++;

                                                if (nCntTemp == 2)
                                                    bQJ = true;
                                            }
                                        }
                                        pt3dCol.Clear();
                                    }
                                    // 询问重合
                                    if (bQJ == false)
                                    {
                                        wall_i.LeftLineOrg.IntersectWith(wall_j.RightLineOrg, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                                        if (pt3dCol.Count > 0)
                                            bQJ = true;
                                        else
                                        {
                                            pt3dCol.Clear();
                                            wall_i.LeftLineOrg.IntersectWith(wall_j.RightLineOrg, Intersect.ExtendBoth, pt3dCol, tempPointer, tempPointer);
                                            if (pt3dCol.Count > 0)
                                            {
                                                Point3d pt3 = pt3dCol[0];

                                                int nCntTemp = 0;
                                                double dm1 = (pt3 - wall_i.LeftLineOrg.StartPoint).Length;
                                                double dm2 = (pt3 - wall_i.LeftLineOrg.EndPoint).Length;
                                                if (dm1 < 1 || dm2 < 1) nCntTemp++;
                                                dm1 = (pt3 - wall_j.RightLineOrg.StartPoint).Length;
                                                dm2 = (pt3 - wall_j.RightLineOrg.EndPoint).Length;
                                                if (dm1 < 1 || dm2 < 1) nCntTemp++;

                                                if (nCntTemp == 2)
                                                    bQJ = true;
                                            }
                                        }
                                        pt3dCol.Clear();
                                    }
                                    // 询问重合
                                    if (bQJ == false)
                                    {
                                        wall_i.RightLineOrg.IntersectWith(wall_j.LeftLineOrg, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                                        if (pt3dCol.Count > 0)
                                            bQJ = true;
                                        else
                                        {
                                            pt3dCol.Clear();
                                            wall_i.RightLineOrg.IntersectWith(wall_j.LeftLineOrg, Intersect.ExtendBoth, pt3dCol, tempPointer, tempPointer);
                                            if (pt3dCol.Count > 0)
                                            {
                                                Point3d pt3 = pt3dCol[0];

                                                int nCntTemp = 0;
                                                double dm1 = (pt3 - wall_i.RightLineOrg.StartPoint).Length;
                                                double dm2 = (pt3 - wall_i.RightLineOrg.EndPoint).Length;
                                                if (dm1 < 1 || dm2 < 1) nCntTemp++;
                                                dm1 = (pt3 - wall_j.LeftLineOrg.StartPoint).Length;
                                                dm2 = (pt3 - wall_j.LeftLineOrg.EndPoint).Length;
                                                if (dm1 < 1 || dm2 < 1) nCntTemp++;

                                                if (nCntTemp == 2)
                                                    bQJ = true;
                                            }
                                        }
                                        pt3dCol.Clear();
                                    }

                                    if (bQJ)
                                    {
                                        // 延伸轴线至交点
                                        wall_i.Axis.IntersectWith(wall_j.Axis, Intersect.ExtendBoth, pt3dCol, tempPointer, tempPointer);
                                        // The axes are extended both ways to find their crossing.
                                        // The step is skipped when the crossing is farther than
                                        // MaxWallThick from the nearer end of either axis, so axes
                                        // are stretched only to close corners.
                                        if (pt3dCol.Count == 1)
                                        {
                                            Point3d pt3 = pt3dCol[0];

                                            double dLen1 = wall_i.Axis.Length;
                                            double dLen11 = wall_i.Axis.StartPoint.DistanceTo(pt3);
                                            double dLen12 = wall_i.Axis.EndPoint.DistanceTo(pt3);
                                            if (Math.Min(dLen11, dLen12) > gb_max_thick) continue;
                                            double dLen2 = wall_j.Axis.Length;
                                            double dLen21 = wall_j.Axis.StartPoint.DistanceTo(pt3);
                                            double dLen22 = wall_j.Axis.EndPoint.DistanceTo(pt3);
                                            if (Math.Min(dLen21, dLen22) > gb_max_thick) continue;

                                            // If the farther end lies more than the axis length
                                            // away, the crossing is outside the axis and the
                                            // nearer end is moved onto it. Example: axis
                                            // (0,0)-(1000,0) and crossing (1100,0) give 1100 and
                                            // 100; 1100 > 1000, so the end point moves to
                                            // (1100,0). A failed Extend is ignored.
                                            if (Math.Max(dLen11, dLen12) > dLen1)
                                            {
                                                bool bStart = false;
                                                if (wall_i.Axis.StartPoint.DistanceTo(pt3) < wall_i.Axis.EndPoint.DistanceTo(pt3))
                                                    bStart = true;
                                                try
                                                {
                                                    wall_i.Axis.Extend(bStart, pt3); bBreakVerify = false;
                                                    // An extended wall is queued for the next pass and
                                                    // the loop repeats. Once the crossing lies on both
                                                    // axes, nothing changes and the loop can end.
                                                    if (!dicNumVerifyTemp.ContainsKey(wall_i.SN))
                                                        dicNumVerifyTemp.Add(wall_i.SN, 0);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            if (Math.Max(dLen21, dLen22) > dLen2)
                                            {
                                                bool bStart = false;
                                                if (wall_j.Axis.StartPoint.DistanceTo(pt3) < wall_j.Axis.EndPoint.DistanceTo(pt3))
                                                    bStart = true;
                                                try
                                                {
                                                    wall_j.Axis.Extend(bStart, pt3); bBreakVerify = false;
                                                    if (!dicNumVerifyTemp.ContainsKey(wall_j.SN))
                                                        dicNumVerifyTemp.Add(wall_j.SN, 0);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                    pt3dCol.Clear();
                                    pt3dCol.Dispose();
                                }
                            }
                        }
                    }
                    // The walls extended in this pass become the set checked in the next one.
                    dicNumVerify.Clear();
                    dicNumVerify = dicNumVerifyTemp;
                }
            }

            // 生成墙体轮廓
            foreach (WallBeam wallBeam in WallList)
            {
                // The outline is the axis moved half the thickness along VecO in both directions,
                // joined by end caps. Example: axis (500,100)-(3000,100), VecO (0,1) and thickness
                // 200 give LeftLineAxis at y 0, RightLineAxis at y 200, and caps at x 500 and x
                // 3000.
                Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line();
                line.StartPoint = wallBeam.Axis.StartPoint - wallBeam.VecO * wallBeam.Thick / 2;
                line.EndPoint = wallBeam.Axis.EndPoint - wallBeam.VecO * wallBeam.Thick / 2;
                wallBeam.LeftLineAxis = line;

                Autodesk.AutoCAD.DatabaseServices.Line line1 = new Autodesk.AutoCAD.DatabaseServices.Line();
                line1.StartPoint = wallBeam.Axis.StartPoint + wallBeam.VecO * wallBeam.Thick / 2;
                line1.EndPoint = wallBeam.Axis.EndPoint + wallBeam.VecO * wallBeam.Thick / 2;
                wallBeam.RightLineAxis = line1;

                Autodesk.AutoCAD.DatabaseServices.Line line2 = new Autodesk.AutoCAD.DatabaseServices.Line();
                line2.StartPoint = line.StartPoint;
                line2.EndPoint = line1.StartPoint;
                wallBeam.StartLineAxis = line2;

                Autodesk.AutoCAD.DatabaseServices.Line line3 = new Autodesk.AutoCAD.DatabaseServices.Line();
                line3.StartPoint = line.EndPoint;
                line3.EndPoint = line1.EndPoint;
                wallBeam.EndLineAxis = line3;

                // 生成墙多段线
                Point3dCollection pt3dCol = new Point3dCollection();
                pt3dCol.Add(line.StartPoint);
                pt3dCol.Add(line.EndPoint);
                pt3dCol.Add(line1.EndPoint);
                pt3dCol.Add(line1.StartPoint);
                // AxisPoly is a closed rectangle through the four corners; GetDoorWindowAxisKernel
                // uses it to find walls near a door or window.
                wallBeam.AxisPoly = new Autodesk.AutoCAD.DatabaseServices.Polyline3d(Poly3dType.SimplePoly, pt3dCol, true);
                pt3dCol.Dispose();
            }

            // 释放资源
            foreach (Autodesk.AutoCAD.DatabaseServices.Entity ent in dels)
            {
                ent.Dispose();
            }
        }

        /// <summary>
        /// 获取门窗轴线
        /// </summary>
        private void GetDoorWindowAxisKernel(Autodesk.AutoCAD.DatabaseServices.Database acCurDb,
            Autodesk.AutoCAD.DatabaseServices.Transaction acTrans, ObjectId[] objIds, GANIOFormSettingData data,
            System.Collections.ArrayList aryLayerDoorWindows, Dictionary<string, string> dicDoorWindowNames,
            System.Collections.ArrayList WallList, System.Collections.ArrayList ShearWallList, System.Collections.ArrayList DoorWindowList)
        {
            // Gives each door or window one axis line. Entities on the given layers are gathered
            // as whole blocks or as clusters of touching curves, and each one is boxed. Walls and
            // shear walls near the box then decide where the axis goes: wall-axis ends first, then
            // wall edge points, then crossings with the original edge lines. gb_bDoorWindowZonggui
            // is always true here, so every branch it guards runs, and all axes are horizontal or
            // vertical, or nearly so.
            bool gb_bDoorWindowZonggui = true;
            IntPtr tempPointer = IntPtr.Zero;
            System.Collections.ArrayList dels = new ArrayList();

            // With no matching layers nothing is produced.
            if (aryLayerDoorWindows.Count > 0)
            {
                // 提取选择的对象
                ArrayList lstDelegates = new ArrayList();
                ArrayList lstEntities = new ArrayList();
                foreach (ObjectId ibj in objIds)
                {
                    Entity ent = (Entity)acTrans.GetObject(ibj, OpenMode.ForRead);
                    lstEntities.Add(ent);
                }
                // 点集合
                ArrayList originalLines = new ArrayList();

                BlockTableRecord blockTableRecord = (BlockTableRecord)acTrans.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForWrite);

                // lstEntities grows during the walk, because nested blocks found inside blocks are
                // appended and exploded later.
                for (int i = 0; i < lstEntities.Count; i++)
                {
                    Entity ent = lstEntities[i] as Entity;
                    if (ent is BlockReference)
                    {
                        // 块
                        bool bHasBlock = false;
                        // bMain starts true only for a block on a door or window layer. It is
                        // cleared if any piece sits on another layer other than "0".
                        bool bMain = dicDoorWindowNames.ContainsKey(ent.Layer);

                        DBObjectCollection dbObjCol = new DBObjectCollection();
                        bool bExplodeSucceeded = true;
                        try
                        {
                            ent.Explode(dbObjCol);
                        }
                        catch
                        {
                            bExplodeSucceeded = false;
                        }
                        if (!bExplodeSucceeded)
                        {
                            continue;
                        }
                        if (dbObjCol.Count == 0)
                        {
                            continue;
                        }

                        foreach (DBObject dbObj in dbObjCol)
                        {
                            Entity newEnt = (Entity)dbObj;

                            // Pieces on layer "0" take the block's layer, just as such pieces show
                            // on the block's layer in the drawing.
                            if (newEnt.Layer == "0") newEnt.Layer = ent.Layer;

                            // 块中还有块
                            if (newEnt is BlockReference)
                            {
                                bHasBlock = true;
                            }

                            if (!dicDoorWindowNames.ContainsKey(newEnt.Layer) && newEnt.Layer != "0")
                            {
                                // 部分图素不属于门窗图层
                                bMain = false;
                            }
                        }
                        // A block made only of door or window pieces, with no nested block, is
                        // kept whole as one item, and its exploded pieces are simply disposed.
                        if (bMain && !bHasBlock)
                        {
                            // 纯粹的门窗
                            lstDelegates.Add(ent);
                            foreach (DBObject dbObj in dbObjCol)
                            {
                                Entity newEnt = (Entity)dbObj;
                                newEnt.Dispose();
                            }
                        }
                        else
                        {
                            // 提取门窗内的图素
                            foreach (DBObject dbObj in dbObjCol)
                            {
                                Entity newEnt = (Entity)dbObj;
                                // Otherwise nested blocks are queued for exploding, and curves on
                                // door or window layers join the loose curves. Both are appended
                                // to the current space so they can be intersected, and everything
                                // else is disposed. The caller discards the transaction, so none
                                // of them stays in the drawing.
                                if (newEnt is BlockReference)
                                {
                                    lstEntities.Add(newEnt);
                                    blockTableRecord.AppendEntity(newEnt);
                                    acTrans.AddNewlyCreatedDBObject(newEnt, true);
                                    dels.Add(newEnt);
                                }
                                else if (newEnt is Curve)
                                {
                                    // 曲线在门窗图层中
                                    if (dicDoorWindowNames.ContainsKey(newEnt.Layer) && !originalLines.Contains(newEnt))
                                    {
                                        originalLines.Add(newEnt);
                                        blockTableRecord.AppendEntity(newEnt);
                                        acTrans.AddNewlyCreatedDBObject(newEnt, true);
                                        dels.Add(newEnt);
                                    }
                                    else newEnt.Dispose();
                                }
                                else newEnt.Dispose();
                            }
                        }
                        dbObjCol.Dispose();
                    }
                    else if (ent is Autodesk.AutoCAD.DatabaseServices.Curve)
                    {
                        // 曲线在门窗图层中
                        bool bCurveInDoorWindowLayer = dicDoorWindowNames.ContainsKey(ent.Layer);
                        // Loose curves on door or window layers are gathered for clustering; other
                        // curves are ignored.
                        if (bCurveInDoorWindowLayer) originalLines.Add(ent);
                    }
                }

                // Loose curves are split into clusters of curves that touch or cross, and each
                // cluster is treated as one door or window.
                while (originalLines.Count > 0)
                {
                    Entity rootLine = originalLines[0] as Entity;
                    originalLines.Remove(rootLine);

                    ArrayList lines = new ArrayList();
                    lines.Add(rootLine);
                    bool find = true;
                    // The scan repeats until no remaining curve touches the cluster. A found curve
                    // is removed from originalLines and the scan breaks out at once, before the
                    // enumeration continues.
                    while (find == true)
                    {
                        find = false;
                        Point3dCollection pt3dCol = new Point3dCollection();
                        foreach (Entity ent in originalLines)
                        {
                            foreach (Entity rootEnt in lines)
                            {
                                pt3dCol.Clear();
                                ent.IntersectWith(rootEnt, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                                if (pt3dCol.Count > 0)
                                {
                                    lines.Add(ent);
                                    originalLines.Remove(ent);
                                    find = true;
                                    break;
                                }
                            }
                            if (find)
                            {
                                break;
                            }
                        }
                    }

                    DBObjectCollection dbLines = new DBObjectCollection();
                    foreach (Entity ent in lines)
                    {
                        dbLines.Add(ent);
                    }
                    // A cluster is stored as a DBObjectCollection so that the loop below can tell
                    // it apart from a whole block reference.
                    lstDelegates.Add(dbLines);
                }

                //处理轮廓和门窗
                foreach (object obj in lstDelegates)
                {
                    // 构建边框
                    Extents3d extent = new Extents3d();
                    // The box of a whole block comes from its re-exploded pieces, skipping text
                    // and any piece on a layer that is neither a door or window layer nor "0".
                    if (obj is Entity)
                    {
                        Entity ent = obj as Entity;
                        DBObjectCollection c = new DBObjectCollection();
                        ent.Explode(c);
                        foreach (Entity ent1 in c)
                        {
                            // 宽度计算时过滤文字
                            if (ent1 is DBText) { ent1.Dispose(); continue; }
                            if(!dicDoorWindowNames.ContainsKey(ent1.Layer) && ent1.Layer != "0") { ent1.Dispose(); continue; }

                            extent.AddExtents(ent1.Bounds.Value);
                            ent1.Dispose();
                        }
                        c.Dispose();
                    }
                    else if (obj is DBObjectCollection)
                    {
                        // The box of a cluster comes from all of its curves except text.
                        DBObjectCollection c = obj as DBObjectCollection;
                        foreach (Entity ent1 in c)
                        {
                            // 宽度计算时过滤文字
                            if (ent1 is DBText) continue;

                            extent.AddExtents(ent1.Bounds.Value);
                        }
                    }
                    // The box is padded by 10 on every side for the wall search. Example: a door
                    // with extents (0,0)-(900,120) gives a search box from (-10,-10) to (910,130).
                    double dPadding = 10;
                    Point3d ptMinMin = new Point3d(extent.MinPoint.X - dPadding, extent.MaxPoint.Y + dPadding, 0);
                    Point3d ptMaxMin = new Point3d(extent.MaxPoint.X + dPadding, extent.MaxPoint.Y + dPadding, 0);
                    Point3d ptMinMax = new Point3d(extent.MinPoint.X - dPadding, extent.MinPoint.Y - dPadding, 0);
                    Point3d ptMaxMax = new Point3d(extent.MaxPoint.X + dPadding, extent.MinPoint.Y - dPadding, 0);
                    Point3dCollection pt3dCol1 = new Point3dCollection();
                    pt3dCol1.Add(ptMinMax);
                    pt3dCol1.Add(ptMaxMax);
                    pt3dCol1.Add(ptMaxMin);
                    pt3dCol1.Add(ptMinMin);

                    //长短轴
                    double Long = extent.MaxPoint.X - extent.MinPoint.X;
                    // Long and Short are the X and Y sizes, not the longer and shorter sizes;
                    // shortAxis is the direction of the smaller one. Example: a box 900 wide and
                    // 120 high gives Long 900, Short 120 and shortAxis (0,1).
                    double Short = extent.MaxPoint.Y - extent.MinPoint.Y;
                    Vector3d shortAxis;
                    if (Long >= Short)
                        shortAxis = new Vector3d(0, 1, 0);
                    else
                        shortAxis = new Vector3d(1, 0, 0);
                    shortAxis = shortAxis.GetNormal();
                    // poly_3d is the padded box as a closed rectangle, used for the bounding-box
                    // tests below.
                    Autodesk.AutoCAD.DatabaseServices.Polyline3d poly_3d = new Autodesk.AutoCAD.DatabaseServices.Polyline3d(Poly3dType.SimplePoly, pt3dCol1, true);
                    ArrayList interList = new ArrayList();
                    ArrayList leftList = new ArrayList();
                    ArrayList wallList = new ArrayList();
                    ArrayList interWallList = new ArrayList();
                    // Only walls whose outline rectangle passes the bounding-box test against the
                    // padded box are looked at. interList collects wall-axis ends whose end cap
                    // has a corner inside the box, with the wall at the same index in
                    // interWallList. leftList collects edge-line ends inside the box, with their
                    // walls in wallList.
                    foreach (WallBeam wall in WallList)
                    {
                        Point3dCollection pt3dCol = new Point3dCollection();
                        poly_3d.BoundingBoxIntersectWith(wall.AxisPoly, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                        if (pt3dCol.Count == 0) continue;
                        pt3dCol.Clear();

                        // Each end of a wall is counted once, even when both corners of its cap
                        // lie inside the box.
                        if (wall.StartLineAxis.StartPoint.X <= ptMaxMin.X && wall.StartLineAxis.StartPoint.X >= ptMinMax.X && wall.StartLineAxis.StartPoint.Y <= ptMaxMin.Y && wall.StartLineAxis.StartPoint.Y >= ptMinMax.Y)
                        {
                            interList.Add(wall.Axis.StartPoint);
                            interWallList.Add(wall);
                        }
                        else
                        {
                            if (wall.StartLineAxis.EndPoint.X <= ptMaxMin.X && wall.StartLineAxis.EndPoint.X >= ptMinMax.X && wall.StartLineAxis.EndPoint.Y <= ptMaxMin.Y && wall.StartLineAxis.EndPoint.Y >= ptMinMax.Y)
                            {
                                interList.Add(wall.Axis.StartPoint);
                                interWallList.Add(wall);
                            }
                        }

                        if (wall.EndLineAxis.StartPoint.X <= ptMaxMin.X && wall.EndLineAxis.StartPoint.X >= ptMinMax.X && wall.EndLineAxis.StartPoint.Y <= ptMaxMin.Y && wall.EndLineAxis.StartPoint.Y >= ptMinMax.Y)
                        {
                            interList.Add(wall.Axis.EndPoint);
                            interWallList.Add(wall);
                        }
                        else
                        {
                            if (wall.EndLineAxis.EndPoint.X <= ptMaxMin.X && wall.EndLineAxis.EndPoint.X >= ptMinMax.X && wall.EndLineAxis.EndPoint.Y <= ptMaxMin.Y && wall.EndLineAxis.EndPoint.Y >= ptMinMax.Y)
                            {
                                interList.Add(wall.Axis.EndPoint);
                                interWallList.Add(wall);
                            }
                        }

                        if (wall.LeftLineAxis.StartPoint.X <= ptMaxMin.X && wall.LeftLineAxis.StartPoint.X >= ptMinMax.X && wall.LeftLineAxis.StartPoint.Y <= ptMaxMin.Y && wall.LeftLineAxis.StartPoint.Y >= ptMinMax.Y)
                        {
                            leftList.Add(wall.LeftLineAxis.StartPoint);
                            wallList.Add(wall);
                        }
                        else
                        {
                            if (wall.LeftLineAxis.EndPoint.X <= ptMaxMin.X && wall.LeftLineAxis.EndPoint.X >= ptMinMax.X && wall.LeftLineAxis.EndPoint.Y <= ptMaxMin.Y && wall.LeftLineAxis.EndPoint.Y >= ptMinMax.Y)
                            {
                                leftList.Add(wall.LeftLineAxis.EndPoint);
                                wallList.Add(wall);
                            }
                        }

                        if (wall.RightLineAxis.StartPoint.X <= ptMaxMin.X && wall.RightLineAxis.StartPoint.X >= ptMinMax.X && wall.RightLineAxis.StartPoint.Y <= ptMaxMin.Y && wall.RightLineAxis.StartPoint.Y >= ptMinMax.Y)
                        {
                            leftList.Add(wall.RightLineAxis.StartPoint);
                            wallList.Add(wall);
                        }
                        else
                        {
                            if (wall.RightLineAxis.EndPoint.X <= ptMaxMin.X && wall.RightLineAxis.EndPoint.X >= ptMinMax.X && wall.RightLineAxis.EndPoint.Y <= ptMaxMin.Y && wall.RightLineAxis.EndPoint.Y >= ptMinMax.Y)
                            {
                                leftList.Add(wall.RightLineAxis.EndPoint);
                                wallList.Add(wall);
                            }
                        }
                    }

                    // 剪力墙同样参与相交处理
                    foreach (WallBeam wall in ShearWallList)
                    {
                        // Shear walls are tested the same way and added to the same lists, so an
                        // opening between a wall and a shear wall is found as well.
                        Point3dCollection pt3dCol = new Point3dCollection();
                        poly_3d.BoundingBoxIntersectWith(wall.AxisPoly, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                        if (pt3dCol.Count == 0) continue;
                        pt3dCol.Clear();

                        if (wall.StartLineAxis.StartPoint.X <= ptMaxMin.X && wall.StartLineAxis.StartPoint.X >= ptMinMax.X && wall.StartLineAxis.StartPoint.Y <= ptMaxMin.Y && wall.StartLineAxis.StartPoint.Y >= ptMinMax.Y)
                        {
                            interList.Add(wall.Axis.StartPoint);
                            interWallList.Add(wall);
                        }
                        else
                        {
                            if (wall.StartLineAxis.EndPoint.X <= ptMaxMin.X && wall.StartLineAxis.EndPoint.X >= ptMinMax.X && wall.StartLineAxis.EndPoint.Y <= ptMaxMin.Y && wall.StartLineAxis.EndPoint.Y >= ptMinMax.Y)
                            {
                                interList.Add(wall.Axis.StartPoint);
                                interWallList.Add(wall);
                            }
                        }

                        if (wall.EndLineAxis.StartPoint.X <= ptMaxMin.X && wall.EndLineAxis.StartPoint.X >= ptMinMax.X && wall.EndLineAxis.StartPoint.Y <= ptMaxMin.Y && wall.EndLineAxis.StartPoint.Y >= ptMinMax.Y)
                        {
                            interList.Add(wall.Axis.EndPoint);
                            interWallList.Add(wall);
                        }
                        else
                        {
                            if (wall.EndLineAxis.EndPoint.X <= ptMaxMin.X && wall.EndLineAxis.EndPoint.X >= ptMinMax.X && wall.EndLineAxis.EndPoint.Y <= ptMaxMin.Y && wall.EndLineAxis.EndPoint.Y >= ptMinMax.Y)
                            {
                                interList.Add(wall.Axis.EndPoint);
                                interWallList.Add(wall);
                            }
                        }

                        if (wall.LeftLineAxis.StartPoint.X <= ptMaxMin.X && wall.LeftLineAxis.StartPoint.X >= ptMinMax.X && wall.LeftLineAxis.StartPoint.Y <= ptMaxMin.Y && wall.LeftLineAxis.StartPoint.Y >= ptMinMax.Y)
                        {
                            leftList.Add(wall.LeftLineAxis.StartPoint);
                            wallList.Add(wall);
                        }
                        else
                        {
                            if (wall.LeftLineAxis.EndPoint.X <= ptMaxMin.X && wall.LeftLineAxis.EndPoint.X >= ptMinMax.X && wall.LeftLineAxis.EndPoint.Y <= ptMaxMin.Y && wall.LeftLineAxis.EndPoint.Y >= ptMinMax.Y)
                            {
                                leftList.Add(wall.LeftLineAxis.EndPoint);
                                wallList.Add(wall);
                            }
                        }

                        if (wall.RightLineAxis.StartPoint.X <= ptMaxMin.X && wall.RightLineAxis.StartPoint.X >= ptMinMax.X && wall.RightLineAxis.StartPoint.Y <= ptMaxMin.Y && wall.RightLineAxis.StartPoint.Y >= ptMinMax.Y)
                        {
                            leftList.Add(wall.RightLineAxis.StartPoint);
                            wallList.Add(wall);
                        }
                        else
                        {
                            if (wall.RightLineAxis.EndPoint.X <= ptMaxMin.X && wall.RightLineAxis.EndPoint.X >= ptMinMax.X && wall.RightLineAxis.EndPoint.Y <= ptMaxMin.Y && wall.RightLineAxis.EndPoint.Y >= ptMinMax.Y)
                            {
                                leftList.Add(wall.RightLineAxis.EndPoint);
                                wallList.Add(wall);
                            }
                        }
                    }
                    // The cases are tried in order until one produces an axis: one wall end in the
                    // box, a pair of wall ends, wall edge points in the box, then crossings with
                    // the walls' original edge lines. If none applies, the item gets no axis.
                    bool bFlag = false;
                    if (interList.Count == 0)
                    {
                        bFlag = false;
                    }
                    // 1、只有一个墙端点
                    else if (interList.Count == 1)
                    {
                        // With a single wall end, the axis spans the box along its X size at that
                        // end's Y, or along its Y size at that end's X for a tall box. Example: a
                        // box from x 0 to 900 and a wall end at (-60, 60) give (0,60)-(900,60).
                        if (gb_bDoorWindowZonggui)
                        {
                            Point3d pt3d = (Point3d)interList[0];
                            if (Long >= Short)
                            {
                                Point3d a1 = new Point3d(extent.MinPoint.X, pt3d.Y, 0);
                                Point3d b1 = new Point3d(extent.MaxPoint.X, pt3d.Y, 0);
                                Autodesk.AutoCAD.DatabaseServices.Line axis = new Autodesk.AutoCAD.DatabaseServices.Line(a1, b1);
                                DoorWindow dwAxis = new DoorWindow();
                                dwAxis.Axis = axis;
                                DoorWindowList.Add(dwAxis);
                            }
                            else
                            {
                                Point3d a = new Point3d(pt3d.X, extent.MinPoint.Y, 0);
                                Point3d b = new Point3d(pt3d.X, extent.MaxPoint.Y, 0);
                                Autodesk.AutoCAD.DatabaseServices.Line axis = new Autodesk.AutoCAD.DatabaseServices.Line(a, b);
                                DoorWindow dwAxis = new DoorWindow();
                                dwAxis.Axis = axis;
                                DoorWindowList.Add(dwAxis);
                            }
                            bFlag = true;
                        }
                    }
                    // 2、存在两个相距最近的最短的直接线
                    else
                    {
                        bool find = true;
                        Point3d a = default(Point3d);
                        Point3d b = default(Point3d);
                        double w = 0;
                        // W is the shortest accepted span: half the box's larger size, but at
                        // least 250. Example: a 900 by 120 box gives W 450; two wall ends at
                        // (-60,60) and (960,60) are 1020 apart, so the axis joins them. Since j
                        // starts at i, each point is also paired with itself, and that zero length
                        // is skipped.
                        double W = Math.Max(250, Math.Max(extent.MaxPoint.X - extent.MinPoint.X, extent.MaxPoint.Y - extent.MinPoint.Y) * 0.5);
                        for (int i = 0; i < interList.Count; i++)
                        {
                            for (int j = i; j < interList.Count; j++)
                            {
                                Point3d pt1 = (Point3d)interList[i];
                                Point3d pt2 = (Point3d)interList[j];
                                double len = pt1.DistanceTo(pt2);

                                if (len < W) continue;

                                //可能之墙平行
                                if (gb_bDoorWindowZonggui)
                                {
                                    // Pairs more than 10 apart in both X and Y are skipped, which
                                    // keeps the axis nearly horizontal or vertical; of the
                                    // remaining pairs, the shortest is kept.
                                    if (Math.Abs(pt1.X - pt2.X) > 10 && Math.Abs(pt1.Y - pt2.Y) > 10)
                                    {
                                        continue;
                                    }
                                }

                                if (find)
                                {
                                    find = false;
                                    a = pt1;
                                    b = pt2;
                                    w = len;
                                }
                                else if (len < w)
                                {
                                    a = pt1;
                                    b = pt2;
                                    w = len;
                                }
                            }
                        }

                        // If no pair qualified, w is still 0. Any wall end whose wall axis is
                        // nearly perpendicular to shortAxis (cosine below 0.05), that is, running
                        // along the box's X size for a wide box or Y size for a tall one, then
                        // sets the axis across the full box at that wall's axis start; the last
                        // such wall wins.
                        if (w < W)
                        {
                            for (int i = 0; i < interList.Count; i++)
                            {
                                WallBeam interWall = interWallList[i] as WallBeam;
                                Vector3d firstaxis = interWall.Axis.EndPoint - interWall.Axis.StartPoint;
                                firstaxis = firstaxis.GetNormal();
                                //可能之墙平行
                                if (gb_bDoorWindowZonggui && (Math.Abs(firstaxis.DotProduct(shortAxis)) < 0.05)) //平行
                                {
                                    // 长墙
                                    if (Long >= Short)
                                    {
                                        a = new Point3d(extent.MinPoint.X, interWall.Axis.StartPoint.Y, 0);
                                        b = new Point3d(extent.MaxPoint.X, interWall.Axis.StartPoint.Y, 0);
                                        w = Long;
                                    }
                                    else
                                    {
                                        a = new Point3d(interWall.Axis.StartPoint.X, extent.MinPoint.Y, 0);
                                        b = new Point3d(interWall.Axis.StartPoint.X, extent.MaxPoint.Y, 0);
                                        w = Short;
                                    }
                                }
                            }
                        }
                        // The axis is added only if it is at least W long, so a fallback span
                        // shorter than W, such as the width of a box under 250, adds nothing here.
                        if (w >= W)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Line axis = new Autodesk.AutoCAD.DatabaseServices.Line(a, b);
                            DoorWindow dwAxis = new DoorWindow();
                            dwAxis.Axis = axis;
                            DoorWindowList.Add(dwAxis);
                            bFlag = true;
                        }
                    }
                    // 3、按墙边线端点取中线
                    if (!bFlag)
                    {
                        // When there are wall edge points in the box but no wall-end solution, the
                        // axis runs through the middle of the box, along its X size for a wide box
                        // or its Y size for a tall one.
                        if (leftList.Count > 0)
                        {
                            if (gb_bDoorWindowZonggui)
                            {
                                if (Long >= Short)
                                {
                                    Point3d a1 = new Point3d(extent.MinPoint.X, (extent.MaxPoint.Y + extent.MinPoint.Y) * 0.5, 0);
                                    Point3d b1 = new Point3d(extent.MaxPoint.X, (extent.MaxPoint.Y + extent.MinPoint.Y) * 0.5, 0);
                                    Autodesk.AutoCAD.DatabaseServices.Line axis = new Autodesk.AutoCAD.DatabaseServices.Line(a1, b1);
                                    DoorWindow dwAxis = new DoorWindow();
                                    dwAxis.Axis = axis;
                                    DoorWindowList.Add(dwAxis);
                                }
                                else
                                {
                                    Point3d a = new Point3d((extent.MaxPoint.X + extent.MinPoint.X) * 0.5, extent.MinPoint.Y, 0);
                                    Point3d b = new Point3d((extent.MaxPoint.X + extent.MinPoint.X) * 0.5, extent.MaxPoint.Y, 0);
                                    Autodesk.AutoCAD.DatabaseServices.Line axis = new Autodesk.AutoCAD.DatabaseServices.Line(a, b);
                                    DoorWindow dwAxis = new DoorWindow();
                                    dwAxis.Axis = axis;
                                    DoorWindowList.Add(dwAxis);
                                }
                                bFlag = true;
                            }
                        }
                    }

                    // 查询左墙表
                    if (bFlag == false)
                    {
                        // Last resort: the lists are rebuilt from the points returned by the
                        // bounding-box test of the padded box against each wall's original left
                        // and right edge lines. One point is used as is, two give their midpoint,
                        // and any other count is ignored.
                        leftList.Clear();
                        wallList.Clear();
                        foreach (WallBeam wall in WallList)
                        {
                            Point3dCollection pt3dCol = new Point3dCollection();
                            poly_3d.BoundingBoxIntersectWith(wall.LeftLineOrg, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                            if (pt3dCol.Count == 1)
                            {
                                // 已找到左墙线和门图素相交
                                leftList.Add(pt3dCol[0]);
                                wallList.Add(wall);
                            }
                            else if (pt3dCol.Count == 2)
                            {
                                leftList.Add(pt3dCol[0] + (pt3dCol[1] - pt3dCol[0]) * 0.5);
                                wallList.Add(wall);
                            }
                            pt3dCol.Clear();

                            poly_3d.BoundingBoxIntersectWith(wall.RightLineOrg, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                            if (pt3dCol.Count == 1)
                            {
                                leftList.Add(pt3dCol[0]);
                                wallList.Add(wall);
                            }
                            else if (pt3dCol.Count == 2)
                            {
                                leftList.Add(pt3dCol[0] + (pt3dCol[1] - pt3dCol[0]) * 0.5);
                                wallList.Add(wall);
                            }
                            pt3dCol.Clear();
                        }

                        foreach (WallBeam wall in ShearWallList)
                        {
                            Point3dCollection pt3dCol = new Point3dCollection();
                            poly_3d.BoundingBoxIntersectWith(wall.LeftLineOrg, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                            if (pt3dCol.Count == 1)
                            {
                                // 已找到左墙线和门图素相交
                                leftList.Add(pt3dCol[0]);
                                wallList.Add(wall);
                            }
                            else if (pt3dCol.Count == 2)
                            {
                                leftList.Add(pt3dCol[0] + (pt3dCol[1] - pt3dCol[0]) * 0.5);
                                wallList.Add(wall);
                            }
                            pt3dCol.Clear();

                            poly_3d.BoundingBoxIntersectWith(wall.RightLineOrg, Intersect.OnBothOperands, pt3dCol, tempPointer, tempPointer);
                            if (pt3dCol.Count == 1)
                            {
                                leftList.Add(pt3dCol[0]);
                                wallList.Add(wall);
                            }
                            else if (pt3dCol.Count == 2)
                            {
                                leftList.Add(pt3dCol[0] + (pt3dCol[1] - pt3dCol[0]) * 0.5);
                                wallList.Add(wall);
                            }
                            pt3dCol.Clear();
                        }

                        // Only the first point found is used; the axis spans the box at that
                        // point's Y, or at its X for a tall box.
                        if (leftList.Count > 0)
                        {
                            if (gb_bDoorWindowZonggui)
                            {
                                Point3d pt3d = (Point3d)leftList[0];
                                if (Long >= Short)
                                {
                                    Point3d a1 = new Point3d(extent.MinPoint.X, pt3d.Y, 0);
                                    Point3d b1 = new Point3d(extent.MaxPoint.X, pt3d.Y, 0);
                                    Autodesk.AutoCAD.DatabaseServices.Line axis = new Autodesk.AutoCAD.DatabaseServices.Line(a1, b1);
                                    DoorWindow dwAxis = new DoorWindow();
                                    dwAxis.Axis = axis;
                                    DoorWindowList.Add(dwAxis);
                                }
                                else
                                {
                                    Point3d a = new Point3d(pt3d.X, extent.MinPoint.Y, 0);
                                    Point3d b = new Point3d(pt3d.X, extent.MaxPoint.Y, 0);
                                    Autodesk.AutoCAD.DatabaseServices.Line axis = new Autodesk.AutoCAD.DatabaseServices.Line(a, b);
                                    DoorWindow dwAxis = new DoorWindow();
                                    dwAxis.Axis = axis;
                                    DoorWindowList.Add(dwAxis);
                                }
                                bFlag = true;
                            }
                        }
                    }

                    // The box polyline belongs only to this item and is disposed before the next
                    // one.
                    poly_3d.Dispose();
                }
            }

            // 释放资源
            foreach (Autodesk.AutoCAD.DatabaseServices.Entity ent in dels)
            {
                ent.Dispose();
            }
        }

        /// <summary>
        /// 通过图素组框选墙窗
        /// </summary>
        [CommandMethod("GANIO", "GANSelectLinesToOutWall", "GANSelectLinesToOutWall", CommandFlags.UsePickSet)]
        public void SelectLinesToOutWall()
        {
            // For each selected line, window-selects the rectangle spanned by its two endpoints
            // and moves everything found onto GANIO_OUTWALL. If that layer does not exist, it is
            // created with default properties.
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult selResult = ed.GetSelection();
            List<ObjectId> selInWindows = new List<ObjectId>();

            if (selResult.Status == PromptStatus.OK)
            {
                SelectionSet ss = selResult.Value;
                List<Point3d> list = new List<Point3d>();
                ObjectId[] ids = ss.GetObjectIds();
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        Entity ent = (Entity)ids[i].GetObject(OpenMode.ForRead);
                        Autodesk.AutoCAD.DatabaseServices.Line line = ent as Autodesk.AutoCAD.DatabaseServices.Line;
                        if (line == null) continue;
                        Point3d p1 = line.StartPoint;
                        Point3d p2 = line.EndPoint;
                        list.Add(p1);
                        list.Add(p2);
                    }
                    acTrans.Commit();
                }
                // 根据实体集合框选组合实体的线
                for (int i = 0; i < list.Count; i += 2)
                {
                    // The point list holds start and end pairs, so i and i + 1 are always the two
                    // ends of one line and the count is always even. An entity found in several
                    // windows is simply moved more than once.
                    PromptSelectionResult psroffs = ed.SelectWindow(list.ElementAt(i), list.ElementAt(i + 1));
                    if (psroffs.Status == PromptStatus.OK) selInWindows.AddRange(psroffs.Value.GetObjectIds());
                }
            }

            // This part runs even when the selection was cancelled, so the layer can be created
            // with nothing moved onto it.
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                LayerTable acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                string wallStr = "GANIO_OUTWALL";
                // 图层不存在时创建
                if (!acLyrTbl.Has(wallStr))
                {
                    using (LayerTableRecord acLyrTblRec = new LayerTableRecord())
                    {
                        acLyrTblRec.Name = wallStr;
                        acLyrTbl.UpgradeOpen();
                        acLyrTbl.Add(acLyrTblRec);
                        acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
                    }
                }
                // 修改框选图素的图层
                for (int i = 0; i < selInWindows.Count; i++)
                {
                    // Each entity is opened for write through the top transaction started just
                    // above.
                    Autodesk.AutoCAD.DatabaseServices.Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)selInWindows[i].GetObject(OpenMode.ForWrite);
                    ent.Layer = wallStr;
                }
                acTrans.Commit();
            }      
        }

        /// <summary>
        /// 通过图素组框选墙窗
        /// </summary>
        [CommandMethod("GANIO", "GANSelectLinesToWall", "GANSelectLinesToWall", CommandFlags.UsePickSet)]
        public void SelectLinesToWall()
        {
            // Works like SelectLinesToOutWall, except that the entities found move to GANIO_WALL,
            // the layer GetAxis writes wall axes to and ExportAxis reads from. A newly created
            // layer gets default properties, not the colour and lineweight that GetAxis gives it.
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult selResult = ed.GetSelection();
            List<ObjectId> selInWindows = new List<ObjectId>();

            if (selResult.Status == PromptStatus.OK)
            {
                SelectionSet ss = selResult.Value;
                List<Point3d> list = new List<Point3d>();
                ObjectId[] ids = ss.GetObjectIds();
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        Entity ent = (Entity)ids[i].GetObject(OpenMode.ForRead);
                        Autodesk.AutoCAD.DatabaseServices.Line line = ent as Autodesk.AutoCAD.DatabaseServices.Line;
                        if (line == null) continue;
                        Point3d p1 = line.StartPoint;
                        Point3d p2 = line.EndPoint;
                        list.Add(p1);
                        list.Add(p2);
                    }
                    acTrans.Commit();
                }
                // 根据实体集合框选组合实体的线
                for (int i = 0; i < list.Count; i += 2)
                {
                    // As before, a diagonal line spans a rectangle, while a horizontal or vertical
                    // line spans a window of zero height or zero width.
                    PromptSelectionResult psroffs = ed.SelectWindow(list.ElementAt(i), list.ElementAt(i + 1));
                    if (psroffs.Status == PromptStatus.OK) selInWindows.AddRange(psroffs.Value.GetObjectIds());
                }
            }

            // This runs even after a cancelled selection.
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                LayerTable acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                string wallStr = "GANIO_WALL";
                // 图层不存在时创建
                if (!acLyrTbl.Has(wallStr))
                {
                    using (LayerTableRecord acLyrTblRec = new LayerTableRecord())
                    {
                        acLyrTblRec.Name = wallStr;
                        acLyrTbl.UpgradeOpen();
                        acLyrTbl.Add(acLyrTblRec);
                        acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
                    }
                }
                // 修改框选图素的图层
                for (int i = 0; i < selInWindows.Count; i++)
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)selInWindows[i].GetObject(OpenMode.ForWrite);
                    ent.Layer = wallStr;
                }
                acTrans.Commit();
            }
        }

        // 擦除图元
        private static void EraseEntity(ObjectId entId)
        {
            // Opens the entity in a separate transaction from its own database's transaction
            // manager. When called inside another transaction, this one is nested, and the erase
            // is kept only if the outer transaction commits.
            using (Transaction t = entId.Database.TransactionManager.StartTransaction())
            {
                Entity acEnt = (Entity)entId.GetObject(OpenMode.ForWrite);
                acEnt.Erase();
                t.Commit();
            }
        }

        // 获取交点
        private Point3d GetIntersection(Point3d a, Point3d b, Point3d c, Point3d d)
        {
            // Returns the crossing of the infinite lines through a–b and c–d in the XY plane, in
            // closed form, with Z set to 0. Example: a (0,0), b (10,0), c (5,-5) and d (5,5) give
            // X = 500 / 100 = 5 and Y = 0, that is, (5,0). For parallel lines both divisors are
            // zero.
            Point3d e = new Point3d(((b.X - a.X) * (c.X - d.X) * (c.Y - a.Y) - c.X * (b.X - a.X) * (c.Y - d.Y) + a.X * (b.Y - a.Y) * (c.X - d.X)) / ((b.Y - a.Y) * (c.X - d.X) - (b.X - a.X) * (c.Y - d.Y)),
            ((b.Y - a.Y) * (c.Y - d.Y) * (c.X - a.X) - c.Y * (b.Y - a.Y) * (c.X - d.X) + a.Y * (b.X - a.X) * (c.Y - d.Y)) / ((b.X - a.X) * (c.Y - d.Y) - (b.Y - a.Y) * (c.X - d.X)), 0);
            return e;
        }

        // 判断两条线段是否相交
        private bool GetIntersection(Autodesk.AutoCAD.DatabaseServices.Line line1, Autodesk.AutoCAD.DatabaseServices.Line line2)
        {
            // Computes the same crossing of the infinite lines, then accepts it only if its X and
            // Y lie within the X and Y ranges of both segments.
            Point3d a = line1.StartPoint;
            Point3d b = line1.EndPoint;
            Point3d c = line2.StartPoint;
            Point3d d = line2.EndPoint;
            Point3d e = new Point3d(((b.X - a.X) * (c.X - d.X) * (c.Y - a.Y) - c.X * (b.X - a.X) * (c.Y - d.Y) + a.X * (b.Y - a.Y) * (c.X - d.X)) / ((b.Y - a.Y) * (c.X - d.X) - (b.X - a.X) * (c.Y - d.Y)),
            ((b.Y - a.Y) * (c.Y - d.Y) * (c.X - a.X) - c.Y * (b.Y - a.Y) * (c.X - d.X) + a.Y * (b.X - a.X) * (c.Y - d.Y)) / ((b.X - a.X) * (c.Y - d.Y) - (b.Y - a.Y) * (c.X - d.X)), 0);

            // Each product is at most zero when the coordinate lies between the two ends. Example:
            // crossing (5,0) with (0,0)-(10,0) and (5,-5)-(5,5) gives -25, 0, 0 and -25, so the
            // result is true.
            if ((e.X - a.X) * (e.X - b.X) <= 0 && (e.X - c.X) * (e.X - d.X) <= 0 && (e.Y - a.Y) * (e.Y - b.Y) <= 0 && (e.Y - c.Y) * (e.Y - d.Y) <= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // 判断点到直线的距离是否在range内
        private bool GetPointIsInLine(Point3d pf, Point3d p1, Point3d p2, double range)
        {
            // rr is the projection parameter of pf onto p1–p2, kept within the segment, and
            // (lx, ly) is the nearest point of the segment. p1 equal to p2 divides by zero.
            double r = (p2.X - p1.X) * (pf.X - p1.X) + (p2.Y - p1.Y) * (pf.Y - p1.Y);
            double temp = (p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y);
            double rr = Math.Max(0, Math.Min(1, r / temp));

            double lx = p1.X + (p2.X - p1.X) * rr;
            double ly = p1.Y + (p2.Y - p1.Y) * rr;

            // Compares the distance from pf to the nearest point of the segment with range.
            // Example: with p1 (0,0) and p2 (10,0), pf (12,0.5) clamps rr to 1, so the nearest
            // point is (10,0) and the distance about 2.06, which is false for range 1.0; pf
            // (5,0.5) gives 0.5, which is true.
            return Math.Sqrt((pf.X - lx) * (pf.X - lx) + (ly - pf.Y) * (ly - pf.Y)) <= range;
        }
    }
}
