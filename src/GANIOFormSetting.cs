/*
 * Lets the user edit the wall, shear wall, beam, door and window recognition settings in a dialog
 * whose text boxes are two-way bound to a GANIOFormSettingData instance. The caller assigns data
 * before showing the form. Load binds each box to its property, and OK or Cancel sets DialogResult
 * to close the dialog. The five pick buttons call GetLayer with a code from 1 to 5. GetLayer
 * prompts for a selection in the active drawing and merges the layers of the picked entities into
 * the matching semicolon-separated list. The boxes are refreshed through PropertyChanged and
 * through an explicit re-read of every binding.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using System.Linq;

namespace GANIO
{
    public partial class GANIOFormSetting : Form
    {
        public GANIOFormSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bindings and GetLayer write edits straight into this object, not into a copy, so the
        /// caller reads the results from the same instance it assigned.
        /// </summary>
        public GANIOFormSettingData data{ get; set; }

        //对话框加载时，进行数据绑定
        private void FormGetAxis_Load(object sender, EventArgs e)
        {
            // Each binding links a box's Text to the named property, so these strings must match
            // the property names of GANIOFormSettingData exactly. data must already be set here,
            // since Load is the only place the bindings are created.
            tbMaxWallThick.DataBindings.Add("Text", data, "MaxWallThick");
            tbMinWallThick.DataBindings.Add("Text", data, "MinWallThick");
            tbMinWallLen.DataBindings.Add("Text", data, "MinWallLen");
            tbWallEdgeLayerName.DataBindings.Add("Text", data, "WallEdgeLayerName");
            tbShearWallEdgeLayerName.DataBindings.Add("Text", data, "ShearWallEdgeLayerName");
            tbBeamEdgeLayerName.DataBindings.Add("Text", data, "BeamEdgeLayerName");
            tbDoorLayerName.DataBindings.Add("Text", data, "DoorLayerName");
            tbWindowLayerName.DataBindings.Add("Text", data, "WindowLayerName");
        }

        //单击确定，返回OK
        private void btnOK_Click(object sender, EventArgs e)
        {
            // On a form shown with ShowDialog, setting DialogResult closes it and returns this
            // value to the caller.
            this.DialogResult = DialogResult.OK;
        }
        //单击取消，返回Cancel
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
        private void WALL_Click(object sender, EventArgs e)
        {
            GetLayer(1);
        }

        private void ShareWall_Click(object sender, EventArgs e)
        {
            GetLayer(2);
        }

        private void BEAM_Click(object sender, EventArgs e)
        {
            GetLayer(3);
        }
       
        private void DOOR_Click(object sender, EventArgs e)
        {
            GetLayer(4);
        }

        private void WINDOW_Click(object sender, EventArgs e)
        {
            GetLayer(5);
        }
        /// <summary>
        /// Prompts for a selection in the active document and merges each picked entity's layer
        /// into the list chosen by num: 1 wall edge, 2 shear wall edge, 3 beam edge, 4 door, 5
        /// window. Any other value changes nothing. If the prompt does not return OK, nothing
        /// changes and the bindings are not re-read.
        /// </summary>
        public void GetLayer(int num)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult psr = ed.GetSelection();
            if (psr.Status == PromptStatus.OK)
            {
                SelectionSet ss = psr.Value;
                ObjectId[] Ids = ss.GetObjectIds();
                // The transaction only opens the picked entities to read their Layer. Nothing is
                // written to the drawing, so Commit just ends it.
                using (Transaction tran = db.TransactionManager.StartTransaction())
                {
                    // Each assignment below raises PropertyChanged, and that is what refreshes the
                    // bound text box while the dialog is open.
                    for (int i = 0; i < Ids.Length; i++)
                    {                        
                        Entity Entity = (Entity)Ids[i].GetObject(OpenMode.ForRead);
                        string LayerName = Entity.Layer;

                        if (num == 1)
                        {
                            // name stays null when the layer is already listed. This skips
                            // duplicates, and it also leaves the default untouched when the picked
                            // layer is itself named WALL. The placeholder is replaced by the first
                            // new layer, and later layers are appended after a semicolon. Starting
                            // from WALL, picking layers A, B, A gives A, then A;B, and the second
                            // A is skipped.
                            string name = null;                            
                            // The test matches whole names between semicolons and is
                            // case-sensitive, so wall and WALL count as different layers.
                            if (!data.WallEdgeLayerName.Split(';').Contains(LayerName))
                            {
                                name = LayerName;
                            }
                            if (data.WallEdgeLayerName != "WALL" && name != null)
                            {
                                data.WallEdgeLayerName = data.WallEdgeLayerName + ";" + name;
                            }
                            else if(data.WallEdgeLayerName == "WALL" && name != null)
                            {
                                data.WallEdgeLayerName = name;
                            }

                        }
                        else if(num == 2)
                        {
                            // Same merge as for walls, with SHEARWALL as the placeholder that the
                            // first new layer replaces.
                            string name = null;
                            if (!data.ShearWallEdgeLayerName.Split(';').Contains(LayerName))
                            {
                                name = LayerName;
                            }
                            if (data.ShearWallEdgeLayerName != "SHEARWALL" && name != null)
                            {
                                data.ShearWallEdgeLayerName = data.ShearWallEdgeLayerName + ";" + name;
                            }
                            else if (data.ShearWallEdgeLayerName == "SHEARWALL" && name != null)
                            {
                                data.ShearWallEdgeLayerName = name;
                            }
                        }
                        else if(num == 3)
                        {
                            // Same merge, with BEAM as the placeholder.
                            string name = null;
                            if (!data.BeamEdgeLayerName.Split(';').Contains(LayerName))
                            {
                                name = LayerName;
                            }
                            if (data.BeamEdgeLayerName != "BEAM" && name != null)
                            {
                                data.BeamEdgeLayerName = data.BeamEdgeLayerName + ";" + name;
                            }
                            else if (data.BeamEdgeLayerName == "BEAM" && name != null)
                            {
                                data.BeamEdgeLayerName = name;
                            }
                        }
                        else if (num == 4)
                        {
                            // Same merge, with DOOR as the placeholder.
                            string name = null;
                            if (!data.DoorLayerName.Split(';').Contains(LayerName))
                            {
                                name = LayerName;
                            }
                            if (data.DoorLayerName != "DOOR" && name != null)
                            {
                                data.DoorLayerName = data.DoorLayerName + ";" + name;
                            }
                            else if (data.DoorLayerName == "DOOR" && name != null)
                            {
                                data.DoorLayerName = name;
                            }
                        }
                        else if(num == 5)
                        {
                            // Same merge, with WINDOW as the placeholder.
                            string name = null;
                            if (!data.WindowLayerName.Split(';').Contains(LayerName))
                            {
                                name = LayerName;
                            }
                            if (data.WindowLayerName != "WINDOW" && name != null)
                            {
                                data.WindowLayerName = data.WindowLayerName + ";" + name;
                            }
                            else if (data.WindowLayerName == "WINDOW" && name != null)
                            {
                                data.WindowLayerName = name;
                            }
                        }
                    }
                    tran.Commit();
                }
                // Mono's data binding does not listen to PropertyChanged, so the boxes read the data again.
                foreach (Control box in Controls) foreach (Binding binding in box.DataBindings) binding.ReadValue();
            }
        }

    }

    //GANIO设置对话框绑定数据类
    public class GANIOFormSettingData : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults are a wall thickness from 50 to 300 mm, a minimum wall length of 10 and one
        /// placeholder layer name per category. GetLayer treats each placeholder as an empty list
        /// and replaces it with the first layer picked.
        /// </summary>
        public GANIOFormSettingData()
        {
            MaxWallThick = 300;
            MinWallThick = 50;
            MinWallLen = 10.0;

            WallEdgeLayerName = "WALL";
            ShearWallEdgeLayerName = "SHEARWALL";
            BeamEdgeLayerName = "BEAM";
            DoorLayerName = "DOOR";
            WindowLayerName = "WINDOW";
        }

        private double _maxWallThick;
        public double MaxWallThick
        {
            get
            {
                return _maxWallThick;
            }
            set
            {
                // Notifies only on a real change, so assigning the same value again raises no
                // PropertyChanged and no box is refreshed.
                if (value != _maxWallThick)
                {
                    _maxWallThick = value;
                    FirePropertyChanged("MaxWallThick");
                }
            }
        }            
        
        private double _minWallThick;
        public double MinWallThick
        {
            get
            {
                return _minWallThick;
            }
            set
            {
                if (value != _minWallThick)
                {
                    _minWallThick = value;
                    FirePropertyChanged("MinWallThick");
                }
            }
        }        
        
        private double _minWallLen;
        public double MinWallLen
        {
            get
            {
                return _minWallLen;
            }
            set
            {
                if (value != _minWallLen)
                {
                    _minWallLen = value;
                    FirePropertyChanged("MinWallLen");
                }
            }
        }

        private string _wallEdgeLayerName;
        public string WallEdgeLayerName
        {
            get
            {
                return _wallEdgeLayerName;
            }
            set
            {
                // String != compares contents, so assigning an equal string, even a different
                // instance, raises nothing.
                if (value != _wallEdgeLayerName)
                {
                    _wallEdgeLayerName = value;
                    FirePropertyChanged("WallEdgeLayerName");
                }
            }
        }
        private string _shearWallEdgeLayerName;
        public string ShearWallEdgeLayerName
        {
            get
            {
                return _shearWallEdgeLayerName;
            }
            set
            {
                if (value != _shearWallEdgeLayerName)
                {
                    _shearWallEdgeLayerName = value;
                    FirePropertyChanged("ShearWallEdgeLayerName");
                }
            }
        }

        private string _beamEdgeLayerName;
        public string BeamEdgeLayerName
        {
            get
            {
                return _beamEdgeLayerName;
            }
            set
            {
                if (value != _beamEdgeLayerName)
                {
                    _beamEdgeLayerName = value;
                    FirePropertyChanged("BeamEdgeLayerName");
                }
            }
        }

        private string _doorLayerName;
        public string DoorLayerName
        {
            get
            {
                return _doorLayerName;
            }
            set
            {
                if (value != _doorLayerName)
                {
                    _doorLayerName = value;
                    FirePropertyChanged("DoorLayerName");
                }
            }
        }

        private string _windowLayerName;
        public string WindowLayerName
        {
            get
            {
                return _windowLayerName;
            }
            set
            {
                if (value != _windowLayerName)
                {
                    _windowLayerName = value;
                    FirePropertyChanged("WindowLayerName");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Sends the changed property's name. Bindings compare it with the names given in
        /// FormGetAxis_Load, so these strings must equal the property names for the boxes to
        /// update.
        /// </summary>
        private void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
