/*
 * Provides a dialog that moves wall lines between wall layers. Each conversion button marks the
 * dialog as accepted and calls ChangeWall with a target layer and an ACI colour index. ChangeWall
 * asks the user to select lines and keeps the endpoints of those on any of the three GANIO wall
 * layers. It then runs a window selection between each pair of endpoints. In a second transaction
 * it creates the target layer if it is absent and moves every collected entity on a wall layer
 * onto that layer.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GANIO {
    public partial class GANIOwall : Form {
        public GANIOwall() {
            InitializeComponent();
        }

        private void Cancel_Click(object sender, EventArgs e) {
            // When the form is shown modally, setting DialogResult closes it without touching the
            // drawing.
            this.DialogResult = DialogResult.Cancel;
        }

        private void ToWall_Click(object sender, EventArgs e) {
            //更改墙定义,转外墙和转内墙
            this.DialogResult = DialogResult.OK;
            // ACI 1 is red, but that colour is applied only if GANIO_INNERWALL has to be created.
            ChangeWall("GANIO_INNERWALL",1);
        }

        private void ToOutWall_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.OK;
            ChangeWall("GANIO_OUTWALL",6);
        }
        /// <summary>
        /// Moves the selected lines that sit on one of the three GANIO wall layers onto layerName,
        /// creating that layer in the ACI colour colorIndex if it is missing.
        /// </summary>
        private void ChangeWall(string layerName,int colorIndex) {
            #region 选择构件层
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            // Filtering on entity type LINE is what makes the casts to Line further down hold.
            TypedValue[] typedValues = new TypedValue[] { new TypedValue((int)DxfCode.Start, "LINE") };
            SelectionFilter filter = new SelectionFilter(typedValues);
            PromptSelectionResult selResult = ed.GetSelection(filter);
            List<ObjectId> lineID = new List<ObjectId>();
            // When the selection is cancelled, lineID stays empty, yet the block below still runs.
            // The target layer can therefore still be created and the message still printed.
            if (selResult.Status == PromptStatus.OK) {
                SelectionSet selectionSet = selResult.Value;
                // Endpoints are stored in pairs, with the start at an even index and the end at
                // the next odd one. For example, two qualifying lines give four points and the
                // windows (pts[0], pts[1]) and (pts[2], pts[3]).
                List<Point3d> pts = new List<Point3d>();
                ObjectId[] selectEnts = selectionSet.GetObjectIds();
                //获取选择集里面的所有对象
                using (Transaction tran = db.TransactionManager.StartTransaction()) {
                    for (int i = 0; i < selectEnts.Length; i++) {
                        Entity entity = (Entity)selectEnts[i].GetObject(OpenMode.ForRead);
                        if (entity.Layer != "GANIO_WALL" && entity.Layer != "GANIO_INNERWALL" && entity.Layer != "GANIO_OUTWALL") {
                            continue;
                        }
                        Point3d pt0 = ((Line)entity).StartPoint;
                        Point3d pt1 = ((Line)entity).EndPoint;

                        pts.Add(pt0);
                        pts.Add(pt1);

                    }
                    tran.Commit();
                }
                for (int i = 0; i < pts.Count; i += 2) {
                    // Each window uses a line's endpoints as opposite corners, so it can also
                    // gather other entities. An entity found by several windows appears in lineID
                    // more than once, and each repeat is simply given the same layer again.
                    PromptSelectionResult prs = ed.SelectWindow(pts.ElementAt(i), pts.ElementAt(i + 1));
                    // Value is null when the window selects nothing.
                    if (prs.Status == PromptStatus.OK) lineID.AddRange(prs.Value.GetObjectIds());
                }
            }
            #endregion
            using (Transaction tran = db.TransactionManager.StartTransaction()) {
                LayerTable lt = (LayerTable)tran.GetObject(db.LayerTableId, OpenMode.ForRead);
                // An existing layer keeps its own colour, so colorIndex matters only when the
                // layer is created.
                if (!lt.Has(layerName)) {
                    using (LayerTableRecord ltr = new LayerTableRecord()) {
                        ltr.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)colorIndex); //设置颜色
                        ltr.Name = layerName; //设置新图层名
                        lt.UpgradeOpen();  //只能以读的方式打开,所以必须切换一下
                        lt.Add(ltr);  //添加图层
                        tran.AddNewlyCreatedDBObject(ltr, true);   //通知这是一个新添加的图层
                    }
                }
                for (int i = 0; i < lineID.Count; i++) {
                    // The window selection can return any entity type; each one on a wall layer moves.
                    Entity r = (Entity)lineID[i].GetObject(OpenMode.ForWrite);
                    if (r.Layer != "GANIO_WALL" && r.Layer != "GANIO_INNERWALL" && r.Layer != "GANIO_OUTWALL" ) {
                        continue;
                    }
                    r.Layer = layerName;
                    // Every moved entity also gets a 0.50 mm lineweight, whichever wall layer it
                    // came from.
                    r.LineWeight = LineWeight.LineWeight050;
                }
                tran.Commit();
            }

            // Any other layer name would be applied with no message.
            if (layerName == "GANIO_INNERWALL") {
                ed.WriteMessage("成功转为内墙");
            } else if (layerName == "GANIO_OUTWALL") {
                ed.WriteMessage("成功转为外墙");
            }
        }
    }
}
