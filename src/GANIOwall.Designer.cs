namespace GANIO {
    partial class GANIOwall {


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Cancel = new System.Windows.Forms.Button();
            this.ToWall = new System.Windows.Forms.Button();
            this.ToOutWall = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Cancel
            // 
            this.Cancel.Location = new System.Drawing.Point(241, 373);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(101, 46);
            this.Cancel.TabIndex = 2;
            this.Cancel.Text = "取消";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // ToWall
            // 
            this.ToWall.Location = new System.Drawing.Point(100, 84);
            this.ToWall.Name = "ToWall";
            this.ToWall.Size = new System.Drawing.Size(145, 63);
            this.ToWall.TabIndex = 3;
            this.ToWall.Text = "转内墙";
            this.ToWall.UseVisualStyleBackColor = true;
            this.ToWall.Click += new System.EventHandler(this.ToWall_Click);
            // 
            // ToOutWall
            // 
            this.ToOutWall.Location = new System.Drawing.Point(100, 189);
            this.ToOutWall.Name = "ToOutWall";
            this.ToOutWall.Size = new System.Drawing.Size(145, 63);
            this.ToOutWall.TabIndex = 4;
            this.ToOutWall.Text = "转外墙";
            this.ToOutWall.UseVisualStyleBackColor = true;
            this.ToOutWall.Click += new System.EventHandler(this.ToOutWall_Click);
            // 
            // GANIOwall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 450);
            this.Controls.Add(this.ToOutWall);
            this.Controls.Add(this.ToWall);
            this.Controls.Add(this.Cancel);
            this.Name = "GANIOwall";
            this.Text = "GANIOwall";
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Button Cancel;
        private System.Windows.Forms.Button ToWall;
        private System.Windows.Forms.Button ToOutWall;
    }
}
