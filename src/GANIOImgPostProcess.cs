/*
 * Extracts shear walls by keeping the red pixels of a generated image, then cuts each axis-aligned
 * wall line into the stretches that lie on that red mask. The caller fills Setting and
 * plot_Wall_coords and calls ReadImg. Next, SeparateShearwall stores a cleaned mask in dilbin_img
 * and saves an inverted PNG. Last, GetImgShearWalls scans every wall line over that mask.
 * Endpoints go into Nodes and Nodes_coords, and a node's id is its index in both. Shearwall_xs and
 * Shearwall_ys hold the horizontal and vertical pieces, which refer to their nodes by id.
 */
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GANIO
{
    class GANIOImgPostProcess
    {
        public GANIOImgPostProcessSetting Setting { get; set; }
        public Mat archi_img { get; set; }
        public Mat gan_shearwall_img { get; set; }
        public Mat dilbin_img { get; set; }

        /// <summary>
        /// Wall lines in pixel coordinates, filled by the caller. The property has only a getter,
        /// so callers add to this list rather than replace it. A line's position in the list, not
        /// its id field, becomes the archi_id of all pieces found on it.
        /// </summary>
        public List<ImgLine> plot_Wall_coords { get; }
        public List<ImgShearWall> Shearwall_xs { get; }

        public List<ImgShearWall> Shearwall_ys { get; }
        /// <summary>
        /// Nodes_coords and Nodes are appended together in inter_structure and overwritten together
        /// in wash_structure_topy, so index i in one describes the same node as index i in the
        /// other.
        /// </summary>
        public List<Point> Nodes_coords { get; }
        public List<ImgNode> Nodes { get; }

        public GANIOImgPostProcess() {
            Setting = new GANIOImgPostProcessSetting();
            plot_Wall_coords = new List<ImgLine>();
            Shearwall_xs = new List<ImgShearWall>();
            Shearwall_ys = new List<ImgShearWall>();
            Nodes_coords = new List<Point>();
            Nodes = new List<ImgNode>();
        }
        /// <summary>
        /// Must run after ReadImg and before GetImgShearWalls, which scans the dilbin_img set here.
        /// </summary>
        public void SeparateShearwall() {
            // 对原图进行双边滤波以平滑噪声
            Mat blurred = gan_shearwall_img.BilateralFilter(9, 75, 75);
            // 将图像转换到HSV颜色空间
            Mat hsv = blurred.CvtColor(ColorConversionCodes.BGR2HSV);


            // 创建红色的HSV颜色范围
            Mat mask1 = hsv.InRange(Setting.hsv_lower_red1, Setting.hsv_upper_red1);
            // Red straddles both ends of OpenCV's 0 to 180 hue scale, so two bands are taken and
            // joined. Mat addition saturates, so a pixel inside both bands stays at 255.
            Mat mask2 = hsv.InRange(Setting.hsv_lower_red2, Setting.hsv_upper_red2);
            Mat mask = mask1 + mask2;

            // 应用掩模以仅保留红色的部分
            Mat result = new Mat();
            // Masking the image with itself keeps the original colours where the mask is set and
            // black elsewhere. The grey threshold of 50 that follows then keeps only red pixels
            // bright enough to pass.
            Cv2.BitwiseAnd(blurred, blurred, result, mask);

            // 将结果转换为灰度图像
            Mat gray = result.CvtColor(ColorConversionCodes.BGR2GRAY);

            // 使用阈值进一步清理灰度图像
            Mat binary = gray.Threshold(50, 255, ThresholdTypes.Binary);

            // 定义一个卷积核
            Mat kernel = Cv2.GetStructuringElement(MorphShapes.Rect, new OpenCvSharp.Size(Setting.ero_kernel, Setting.ero_kernel), new Point(-1, -1));

            // 先腐蚀再膨胀以去除噪声
            Mat cleaned = binary.Erode(kernel, iterations: 2);

            // The eroded Mat is disposed once Dilate has returned a new one. There are two
            // erosions and three dilations, so specks vanish and the shapes that survive end up
            // grown rather than merely restored.
            using (Mat eroded = cleaned) cleaned = eroded.Dilate(kernel, iterations: 3);

            // 保存处理后的图像（本地可视化处理）
            string outputPath2 = Setting.process_image_root + Setting.proj_name + "_shearwall_bin.png";
            // The path is plain concatenation, so process_image_root must end with a separator.
            // For example, out/ and p1 give out/p1_shearwall_bin.png.
            Mat binary_WhiteBack = new Mat();
            Cv2.BitwiseNot(cleaned, binary_WhiteBack);   // 白底黑线，剪力墙二值化图像（到外观分割界线）
            byte[] pngData1 = binary_WhiteBack.ImEncode(".png");
            using (var dataStream1 = new FileStream(outputPath2, FileMode.Create, FileAccess.Write))
            {
                // 将Mat对象保存到本地文件
                dataStream1.Write(pngData1, 0, pngData1.Length);
            }

            // The intermediates are released, but cleaned is not: it becomes dilbin_img and stays
            // held by this object.
            foreach (Mat m in new[] { blurred, hsv, mask1, mask2, mask, result, gray, binary, kernel, binary_WhiteBack }) m.Dispose();
            this.dilbin_img = cleaned;
        }

        /// <summary>
        /// Records each white run of at least min_struct_len pixels along one wall line as a piece,
        /// after clearing temp_struct_archis. Ends within node_gap of the line's own ends are
        /// snapped onto them.
        /// </summary>
        private int inter_structure(ImgLine line, Mat bin_img, int archi_id,
            List<ImgShearWall> temp_struct_archis) {
            // 根据线段两端点坐标和结构二值化图像计算线段上存在的所有连续结构（线段）
            // 返回值：0-水平线段，1-竖直线段; -1-既非水平也非竖直
            temp_struct_archis.Clear();
            int flag = -1;

            int x1 = line.x1, y1 = line.y1, x2 = line.x2, y2 = line.y2;
            // Take min_struct_len 6 and node_gap 4, a line y=10 from x=100 to x=130, and white
            // pixels at x=102 to x=120. The run opens at 102, and the black pixel at 121 closes it
            // with length 19. Since 102 is within 4 of 100, it snaps to 100, while 121 is 9 from
            // 130 and stays. The result is the piece (100,10)-(121,10).
            if (y1 == y2) {
                flag = 0;
                int start_x = Math.Min(x1, x2);
                int end_x = Math.Max(x1, x2);

                int _x1 = 0, _x2 = 0;
                for (int i = start_x; i <= end_x; i++) {
                    // 遍历该y坐标
                    byte point_value = bin_img.At<byte>(y1, i);
                    // A _x1 of 0 means no run is open, so only the first white pixel after a close
                    // starts a run.
                    if (point_value == 255 && _x1 == 0) {
                        _x1 = i;
                    }
                    // A run closes at the first black pixel after it, so _x2 is one past its last
                    // white pixel, or end_x when white reaches the end.
                    if ((point_value == 0 && _x1 != 0) || (point_value == 255 && i == end_x)) {
                        _x2 = i;

                        // 判断连线长度（若小于阈值，则跳过不作为剪力墙）
                        int sw_len = _x2 - _x1;
                        if (sw_len < Setting.min_struct_len) {
                            // A short run is dropped and its start closed, so it is no shear wall.
                            _x1 = 0;
                            continue;
                        }

                        // 容差修正
                        if (Math.Abs(_x1 - start_x) <= Setting.node_gap) {
                            _x1 = start_x;
                        }
                        if (Math.Abs(_x2 - end_x) <= Setting.node_gap) {
                            _x2 = end_x;
                        }
                        // 存储连线端点坐标
                        Point node1 = new Point(_x1, y1);
                        Point node2 = new Point(_x2, y1);
                        int node1_id = -1;
                        int node2_id = -1;
                        // Endpoints are deduplicated by exact coordinates, so a point already
                        // seen, even on another line, reuses its id and keeps the archi_id of the
                        // line that created it.
                        if (!Nodes_coords.Contains(node1)) {
                            // 添加新的node
                            node1_id = Nodes_coords.Count;
                            Nodes_coords.Add(node1);
                            Nodes.Add(new ImgNode(node1_id, node1.X, node1.Y, archi_id));
                        } else {
                            node1_id = Nodes_coords.IndexOf(node1);
                        }
                        if (!Nodes_coords.Contains(node2)) {
                            // 添加新的node
                            node2_id = Nodes_coords.Count;
                            Nodes_coords.Add(node2);
                            Nodes.Add(new ImgNode(node2_id, node2.X, node2.Y, archi_id));
                        } else {
                            node2_id = Nodes_coords.IndexOf(node2);
                        }
                        // 记录结果
                        ImgShearWall sw_tmp = new ImgShearWall(node1.X, node1.Y, node2.X, node2.Y, flag,
                            node1_id, node2_id, archi_id);

                        temp_struct_archis.Add(sw_tmp);
                        _x1 = 0;
                        _x2 = 0;
                    }
                }
            } else if (x1 == x2) {
                // Same scan down column x1, with rows in place of columns.
                flag = 1;
                int start_y = Math.Min(y1, y2);
                int end_y = Math.Max(y1, y2);

                int _y1 = 0, _y2 = 0;
                for (int i = start_y; i <= end_y; i++) {
                    // 遍历该x坐标
                    byte point_value = bin_img.At<byte>(i, x1);
                    if (point_value == 255 && _y1 == 0) {
                        _y1 = i;
                    }
                    if ((point_value == 0 && _y1 != 0) || (point_value == 255 && i == end_y)) {
                        _y2 = i;

                        // 判断连线长度（若小于阈值，则跳过不作为剪力墙）
                        int sw_len = _y2 - _y1;
                        if (sw_len < Setting.min_struct_len) {
                            _y1 = 0;
                            continue;
                        }

                        // 容差修正
                        if (Math.Abs(_y1 - start_y) <= Setting.node_gap) {
                            _y1 = start_y;
                        }
                        if (Math.Abs(_y2 - end_y) <= Setting.node_gap) {
                            _y2 = end_y;
                        }
                        // 存储连线端点坐标
                        Point node1 = new Point(x1, _y1);
                        Point node2 = new Point(x1, _y2);
                        int node1_id = -1;
                        int node2_id = -1;
                        if (!Nodes_coords.Contains(node1)) {
                            // 添加新的node
                            node1_id = Nodes_coords.Count;
                            Nodes_coords.Add(node1);
                            Nodes.Add(new ImgNode(node1_id, node1.X, node1.Y, archi_id));
                        } else {
                            node1_id = Nodes_coords.IndexOf(node1);
                        }
                        if (!Nodes_coords.Contains(node2)) {
                            // 添加新的node
                            node2_id = Nodes_coords.Count;
                            Nodes_coords.Add(node2);
                            Nodes.Add(new ImgNode(node2_id, node2.X, node2.Y, archi_id));
                        } else {
                            node2_id = Nodes_coords.IndexOf(node2);
                        }

                        // 记录结果
                        ImgShearWall sw_tmp = new ImgShearWall(node1.X, node1.Y, node2.X, node2.Y, flag,
                            node1_id, node2_id, archi_id);
                        temp_struct_archis.Add(sw_tmp);
                        _y1 = 0;
                        _y2 = 0;
                    }
                }
            } else {
                // 暂时不支持非水平、非竖直的线
            }


            return flag;

        }
        /// <summary>
        /// Two nodes are merged when they have the same archi_id and share x with a y gap of at
        /// most node_gap, or share y with an x gap of at most node_gap. The later node (j) is
        /// overwritten by the earlier one (i) in both lists, and pieces then re-read their ends.
        /// With node_gap 4, (50,10) and (50,13) on one line both become (50,10).
        /// </summary>
        private void wash_structure_topy() {
            // 对节点进行容差处理（水平直线以水平线上的第一个点为基准，垂直直线亦然）
            for (int i = 0; i < Nodes.Count; i++) {
                ImgNode node1 = Nodes[i];

                for (int j = i + 1; j < Nodes.Count; j++) {
                    ImgNode node2 = Nodes[j];
                    if (node1.archi_id == node2.archi_id) {
                        if (node1.x == node2.x) {
                            int y_distance = Math.Abs(node1.y - node2.y);
                            if (y_distance <= Setting.node_gap) {
                                // Nodes[j] also takes node1's id, and when i later reaches j it
                                // compares using this overwritten value.
                                Nodes[j] = node1;
                                Nodes_coords[j] = Nodes_coords[i];

                            }
                        } else if (node1.y == node2.y) {
                            int x_distance = Math.Abs(node1.x - node2.x);
                            if (x_distance <= Setting.node_gap) {
                                Nodes[j] = node1;
                                Nodes_coords[j] = Nodes_coords[i];
                            }
                        }
                    }
                }
            }

            // 处理剪力墙节点的坐标和剪力墙长度
            for (int i = 0; i < Shearwall_xs.Count; i++) {
                ImgShearWall srhw = Shearwall_xs[i];
                var node1_id = srhw.node1_id;
                var node2_id = srhw.node2_id;

                srhw.x1 = Nodes_coords[node1_id].X;
                srhw.y1 = Nodes_coords[node1_id].Y;
                srhw.x2 = Nodes_coords[node2_id].X;
                srhw.y2 = Nodes_coords[node2_id].Y;
                // ImgShearWall is a struct, so the indexer returns a copy, and only writing it
                // back keeps the new coordinates.
                Shearwall_xs[i] = srhw;

            }
            for (int i = 0; i < Shearwall_ys.Count; i++) {
                ImgShearWall srhw = Shearwall_ys[i];
                var node1_id = srhw.node1_id;
                var node2_id = srhw.node2_id;

                srhw.x1 = Nodes_coords[node1_id].X;
                srhw.y1 = Nodes_coords[node1_id].Y;
                srhw.x2 = Nodes_coords[node2_id].X;
                srhw.y2 = Nodes_coords[node2_id].Y;
                Shearwall_ys[i] = srhw;

            }

        }

        /// <summary>
        /// archi_id starts at -1 and is raised before each call, so the first line gets 0. Lines
        /// that are neither horizontal nor vertical return -1 and add nothing. Merging runs once,
        /// after all nodes exist.
        /// </summary>
        public void GetImgShearWalls() {
            int archi_id = -1;
            List<ImgShearWall> temp_struct_archis = new List<ImgShearWall>();
            foreach (var item in this.plot_Wall_coords) {
                archi_id += 1;
                int flag = inter_structure(item, this.dilbin_img, archi_id, temp_struct_archis);

                // The same list is reused for every wall line; AddRange copies its items before
                // the next call clears it.
                if (flag == 0) {
                    Shearwall_xs.AddRange(temp_struct_archis);
                } else if (flag == 1) {
                    Shearwall_ys.AddRange(temp_struct_archis);
                }

            }

            // 修正剪力墙节点和剪力墙长度
            wash_structure_topy();
        }
        /// <summary>
        /// ImRead does not throw on a missing file; it returns an empty Mat, and SeparateShearwall
        /// then fails when it processes it.
        /// </summary>
        public void ReadImg(string archi_img_pathname, string gan_shearwall_img_pathname) {
            this.archi_img = Cv2.ImRead(archi_img_pathname);
            this.gan_shearwall_img = Cv2.ImRead(gan_shearwall_img_pathname);
        }
    }
}
