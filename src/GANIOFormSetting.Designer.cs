namespace GANIO
{
    partial class GANIOFormSetting
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tbMaxWallThick = new System.Windows.Forms.TextBox();
            this.tbMinWallThick = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbMinWallLen = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbWallEdgeLayerName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbDoorLayerName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tbWindowLayerName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.tbShearWallEdgeLayerName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.tbBeamEdgeLayerName = new System.Windows.Forms.TextBox();
            this.WALL = new System.Windows.Forms.Button();
            this.ShareWall = new System.Windows.Forms.Button();
            this.BEAM = new System.Windows.Forms.Button();
            this.DOOR = new System.Windows.Forms.Button();
            this.WINDOW = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "墙厚最大值(mm)";
            // 
            // tbMaxWallThick
            // 
            this.tbMaxWallThick.Location = new System.Drawing.Point(144, 26);
            this.tbMaxWallThick.Name = "tbMaxWallThick";
            this.tbMaxWallThick.Size = new System.Drawing.Size(251, 21);
            this.tbMaxWallThick.TabIndex = 1;
            // 
            // tbMinWallThick
            // 
            this.tbMinWallThick.Location = new System.Drawing.Point(144, 63);
            this.tbMinWallThick.Name = "tbMinWallThick";
            this.tbMinWallThick.Size = new System.Drawing.Size(251, 21);
            this.tbMinWallThick.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(28, 66);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "墙厚最小值(mm)";
            // 
            // tbMinWallLen
            // 
            this.tbMinWallLen.Location = new System.Drawing.Point(144, 97);
            this.tbMinWallLen.Name = "tbMinWallLen";
            this.tbMinWallLen.Size = new System.Drawing.Size(251, 21);
            this.tbMinWallLen.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(28, 100);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "墙长最小值(mm)";
            // 
            // tbWallEdgeLayerName
            // 
            this.tbWallEdgeLayerName.Location = new System.Drawing.Point(144, 134);
            this.tbWallEdgeLayerName.Name = "tbWallEdgeLayerName";
            this.tbWallEdgeLayerName.Size = new System.Drawing.Size(251, 21);
            this.tbWallEdgeLayerName.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(28, 137);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "墙轮廓线图层名";
            // 
            // tbDoorLayerName
            // 
            this.tbDoorLayerName.Location = new System.Drawing.Point(144, 240);
            this.tbDoorLayerName.Name = "tbDoorLayerName";
            this.tbDoorLayerName.Size = new System.Drawing.Size(251, 21);
            this.tbDoorLayerName.TabIndex = 13;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(28, 243);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 12;
            this.label5.Text = "门图层名";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(28, 279);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 14;
            this.label6.Text = "窗图层名";
            // 
            // tbWindowLayerName
            // 
            this.tbWindowLayerName.Location = new System.Drawing.Point(144, 276);
            this.tbWindowLayerName.Name = "tbWindowLayerName";
            this.tbWindowLayerName.Size = new System.Drawing.Size(251, 21);
            this.tbWindowLayerName.TabIndex = 15;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(239, 320);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 17;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(320, 320);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(28, 173);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(113, 12);
            this.label7.TabIndex = 8;
            this.label7.Text = "剪力墙轮廓线图层名";
            // 
            // tbShearWallEdgeLayerName
            // 
            this.tbShearWallEdgeLayerName.Location = new System.Drawing.Point(144, 170);
            this.tbShearWallEdgeLayerName.Name = "tbShearWallEdgeLayerName";
            this.tbShearWallEdgeLayerName.Size = new System.Drawing.Size(251, 21);
            this.tbShearWallEdgeLayerName.TabIndex = 9;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(28, 325);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(143, 12);
            this.label8.TabIndex = 16;
            this.label8.Text = "(多图层用英文“;”隔开)";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(28, 208);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(89, 12);
            this.label9.TabIndex = 10;
            this.label9.Text = "梁轮廓线图层名";
            // 
            // tbBeamEdgeLayerName
            // 
            this.tbBeamEdgeLayerName.Location = new System.Drawing.Point(144, 205);
            this.tbBeamEdgeLayerName.Name = "tbBeamEdgeLayerName";
            this.tbBeamEdgeLayerName.Size = new System.Drawing.Size(251, 21);
            this.tbBeamEdgeLayerName.TabIndex = 11;
            // 
            // WALL
            // 
            this.WALL.Location = new System.Drawing.Point(401, 134);
            this.WALL.Name = "WALL";
            this.WALL.Size = new System.Drawing.Size(75, 21);
            this.WALL.TabIndex = 19;
            this.WALL.Text = "获取图层名";
            this.WALL.UseVisualStyleBackColor = true;
            this.WALL.Click += new System.EventHandler(this.WALL_Click);
            // 
            // ShareWall
            // 
            this.ShareWall.Location = new System.Drawing.Point(401, 170);
            this.ShareWall.Name = "ShareWall";
            this.ShareWall.Size = new System.Drawing.Size(75, 21);
            this.ShareWall.TabIndex = 20;
            this.ShareWall.Text = "获取图层名";
            this.ShareWall.UseVisualStyleBackColor = true;
            this.ShareWall.Click += new System.EventHandler(this.ShareWall_Click);
            // 
            // BEAM
            // 
            this.BEAM.Location = new System.Drawing.Point(401, 205);
            this.BEAM.Name = "BEAM";
            this.BEAM.Size = new System.Drawing.Size(75, 21);
            this.BEAM.TabIndex = 21;
            this.BEAM.Text = "获取图层名";
            this.BEAM.UseVisualStyleBackColor = true;
            this.BEAM.Click += new System.EventHandler(this.BEAM_Click);
            // 
            // DOOR
            // 
            this.DOOR.Location = new System.Drawing.Point(401, 240);
            this.DOOR.Name = "DOOR";
            this.DOOR.Size = new System.Drawing.Size(75, 21);
            this.DOOR.TabIndex = 22;
            this.DOOR.Text = "获取图层名";
            this.DOOR.UseVisualStyleBackColor = true;
            this.DOOR.Click += new System.EventHandler(this.DOOR_Click);
            // 
            // WINDOW
            // 
            this.WINDOW.Location = new System.Drawing.Point(401, 276);
            this.WINDOW.Name = "WINDOW";
            this.WINDOW.Size = new System.Drawing.Size(75, 21);
            this.WINDOW.TabIndex = 23;
            this.WINDOW.Text = "获取图层名";
            this.WINDOW.UseVisualStyleBackColor = true;
            this.WINDOW.Click += new System.EventHandler(this.WINDOW_Click);
            // 
            // GANIOFormSetting
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(509, 364);
            this.Controls.Add(this.WINDOW);
            this.Controls.Add(this.DOOR);
            this.Controls.Add(this.BEAM);
            this.Controls.Add(this.ShareWall);
            this.Controls.Add(this.WALL);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tbWindowLayerName);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.tbDoorLayerName);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tbBeamEdgeLayerName);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.tbShearWallEdgeLayerName);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.tbWallEdgeLayerName);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tbMinWallLen);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbMinWallThick);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbMaxWallThick);
            this.Controls.Add(this.label1);
            this.Name = "GANIOFormSetting";
            this.Text = "自动识别设置";
            this.Load += new System.EventHandler(this.FormGetAxis_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbMaxWallThick;
        private System.Windows.Forms.TextBox tbMinWallThick;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbMinWallLen;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbWallEdgeLayerName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbDoorLayerName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbWindowLayerName;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbShearWallEdgeLayerName;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbBeamEdgeLayerName;
        private System.Windows.Forms.Button WALL;
        private System.Windows.Forms.Button ShareWall;
        private System.Windows.Forms.Button BEAM;
        private System.Windows.Forms.Button DOOR;
        private System.Windows.Forms.Button WINDOW;
    }
}
