/*
 * Holds the tunable values for the shear wall image processing, plus the pixel-coordinate structs
 * for lines, nodes and shear wall pieces.
 */
using OpenCvSharp;
using OpenCvSharp.Extensions;//Mat类到Bitmap的转化需要导入这个包
using System.Timers;
using System.Windows.Forms;


namespace GANIO
{
    class GANIOImgPostProcessSetting
    {
        public GANIOImgPostProcessSetting()
        {
            // These define two red hue bands, 0 to 10 and 160 to 180, each with saturation and
            // value from 50 to 255. SeparateShearwall keeps any pixel inside either band.
            hsv_lower_red1 = new Vec3d(0, 50, 50);
            hsv_lower_red2 = new Vec3d(160, 50, 50);
            hsv_upper_red1 = new Vec3d(10, 255, 255);
            hsv_upper_red2 = new Vec3d(180, 255, 255);
            // ero_kernel is the side of the square morphology kernel in pixels. min_struct_len is
            // the shortest white run kept as a shear wall. node_gap is the pixel tolerance for
            // snapping ends and merging nodes.
            ero_kernel = 2;
            min_struct_len = 6;
            min_gap = 4;
            node_gap = 4;
            cont_pixels = 3;
            wash_times = 1;
            center_range = 8;
            out_range = 15;
            grid_gap = 4;
            threshold = 6;
        }
        /// <summary>
        /// These two have no defaults and must be set before SeparateShearwall, which joins them
        /// into the output file name.
        /// </summary>
        public string proj_name { get; set; }
        public string process_image_root { get; set; }
        public Vec3d hsv_lower_red1 { get; set; }
        public Vec3d hsv_lower_red2 { get; set; }
        public Vec3d hsv_upper_red1 { get; set; }
        public Vec3d hsv_upper_red2 { get; set; }

        public int ero_kernel { get; set; }
        public int min_struct_len { get; set; }
        public int min_gap { get; set; }
        public int node_gap { get; set; }
        public int cont_pixels { get; set; }
        public int wash_times { get; set; }
        public int center_range { get; set; }
        public int out_range { get; set; }
        public int grid_gap { get; set; }
        public int threshold { get; set; }


    }
    struct ImgLine
    {
        public int id;
        /// <summary>
        /// x is the pixel column and y the row.
        /// </summary>
        public int x1;
        public int y1;
        public int x2;
        public int y2;

        public ImgLine(int id, int x1, int y1, int x2, int y2)
        {
            this.id = id;
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
        }
    }
    struct ImgNode
    {
        public int id;
        public int x;
        public int y;
        public int archi_id;//从1开始,0表示没有对应的实际构造的
        public ImgNode(int id, int x, int y, int archi_id)
        {
            this.id = id;
            this.x = x;
            this.y = y;
            this.archi_id = archi_id;
        }
    }
    struct ImgShearWall
    {
        public int x1;
        public int y1;
        public int x2;
        public int y2;
        /// <summary>
        /// dir is 0 for horizontal and 1 for vertical, taken from inter_structure's return value.
        /// </summary>
        public int dir;
        public int node1_id;//剪力墙对应的节点
        public int node2_id;//剪力墙对应的另一个节点
        public int archi_id;
        public ImgShearWall(int x1, int y1, int x2, int y2, int dir, int node1_id, int node2_id, int archi_id)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
            this.dir = dir;
            this.node1_id = node1_id;
            this.node2_id = node2_id;
            this.archi_id = archi_id;
        }
    }
}
