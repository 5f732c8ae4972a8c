namespace DorlaNex.ExcelAddin.Forms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    
    
    public partial class frmMapping : frmBase
    {
        
        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.GroupBox grp;
        
        private System.Windows.Forms.ComboBox cboRefSheets;
        
        private System.Windows.Forms.ListBox lstIdColumns;
        
        private System.Windows.Forms.PictureBox pictureBox1;
        
        private System.Windows.Forms.PictureBox pictureBox2;

        private System.Windows.Forms.FlowLayoutPanel flpContentControlList;

        private System.Windows.Forms.LinkLabel lnkWordTemplateFile;

        private System.Windows.Forms.Label lblKaijoLabel;

        private System.Windows.Forms.Button btnUnmapAll;

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ファイルToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 保存ToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private ToolStripMenuItem 名前を付けて保存ToolStripMenuItem;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel statusLabel;
        private ToolStripMenuItem 生成するToolStripMenuItem;
        private ToolStripMenuItem 閉じるToolStripMenuItem;
        private Button btnSeisei;
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMapping));
            grp = new System.Windows.Forms.GroupBox();
            btnUnmapAll = new System.Windows.Forms.Button();
            lblKaijoLabel = new System.Windows.Forms.Label();
            lnkWordTemplateFile = new System.Windows.Forms.LinkLabel();
            flpContentControlList = new System.Windows.Forms.FlowLayoutPanel();
            pictureBox2 = new System.Windows.Forms.PictureBox();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            lstIdColumns = new System.Windows.Forms.ListBox();
            cboRefSheets = new System.Windows.Forms.ComboBox();
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            ファイルToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            保存ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            名前を付けて保存ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            生成するToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            閉じるToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            btnSeisei = new System.Windows.Forms.Button();
            grp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (pictureBox1)).BeginInit();
            menuStrip1.SuspendLayout();
            statusStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // btnClose
            // 
            btnClose.Location = new System.Drawing.Point(630, 574);
            // 
            // btnSave
            // 
            btnSave.Image = global::DorlaNex.ExcelAddin.Properties.Resources.saveHS;
            btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnSave.Location = new System.Drawing.Point(717, 574);
            btnSave.Size = new System.Drawing.Size(90, 23);
            btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // grp
            // 
            grp.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            grp.Controls.Add(btnUnmapAll);
            grp.Controls.Add(lblKaijoLabel);
            grp.Controls.Add(lnkWordTemplateFile);
            grp.Controls.Add(flpContentControlList);
            grp.Controls.Add(pictureBox2);
            grp.Controls.Add(pictureBox1);
            grp.Controls.Add(lstIdColumns);
            grp.Controls.Add(cboRefSheets);
            grp.Location = new System.Drawing.Point(11, 29);
            grp.Name = "grp";
            grp.Size = new System.Drawing.Size(795, 526);
            grp.TabIndex = 4;
            grp.TabStop = false;
            // 
            // btnUnmapAll
            // 
            btnUnmapAll.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            btnUnmapAll.Location = new System.Drawing.Point(669, 70);
            btnUnmapAll.Name = "btnUnmapAll";
            btnUnmapAll.Size = new System.Drawing.Size(119, 23);
            btnUnmapAll.TabIndex = 12;
            btnUnmapAll.Text = "すべて解除";
            btnUnmapAll.UseVisualStyleBackColor = true;
            btnUnmapAll.Click += new System.EventHandler(this.btnUnmapAll_Click);
            // 
            // lblKaijoLabel
            // 
            lblKaijoLabel.AutoSize = true;
            lblKaijoLabel.Location = new System.Drawing.Point(330, 75);
            lblKaijoLabel.Name = "lblKaijoLabel";
            lblKaijoLabel.Size = new System.Drawing.Size(213, 12);
            lblKaijoLabel.TabIndex = 11;
            lblKaijoLabel.Text = "※ボタンをクリックしてオプションを表示します。";
            // 
            // lnkWordTemplateFile
            // 
            lnkWordTemplateFile.Font = new System.Drawing.Font(
                "MS UI Gothic", 9.75F, 
                (System.Drawing.FontStyle.Bold), 
                System.Drawing.GraphicsUnit.Point, ((byte) (128)));
            lnkWordTemplateFile.Location = new System.Drawing.Point(394, 8);
            lnkWordTemplateFile.Name = "lnkWordTemplateFile";
            lnkWordTemplateFile.Size = new System.Drawing.Size(394, 56);
            lnkWordTemplateFile.TabIndex = 10;
            lnkWordTemplateFile.TabStop = true;
            lnkWordTemplateFile.Text = "雛形をワードで開く";
            lnkWordTemplateFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkWordTemplateFile_LinkClicked);
            // 
            // flpContentControlList
            // 
            flpContentControlList.AllowDrop = true;
            flpContentControlList.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            flpContentControlList.AutoScroll = true;
            flpContentControlList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            flpContentControlList.Location = new System.Drawing.Point(331, 101);
            flpContentControlList.Name = "flpContentControlList";
            flpContentControlList.Size = new System.Drawing.Size(458, 403);
            flpContentControlList.TabIndex = 9;
            // 
            // pictureBox2
            // 
            pictureBox2.Image = global::DorlaNex.ExcelAddin.Properties.Resources.word1;
            pictureBox2.Location = new System.Drawing.Point(330, 8);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new System.Drawing.Size(57, 56);
            pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox2.TabIndex = 5;
            pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = global::DorlaNex.ExcelAddin.Properties.Resources.ExcelIcon;
            pictureBox1.Location = new System.Drawing.Point(15, 8);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(56, 50);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 4;
            pictureBox1.TabStop = false;
            // 
            // lstIdColumns
            // 
            lstIdColumns.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left))));
            lstIdColumns.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            lstIdColumns.Font = new System.Drawing.Font(
                "MS UI Gothic", 15.75F, (System.Drawing.FontStyle.Bold),
                System.Drawing.GraphicsUnit.Point, ((byte) (128)));
            lstIdColumns.FormattingEnabled = true;
            lstIdColumns.ItemHeight = 21;
            lstIdColumns.Location = new System.Drawing.Point(15, 101);
            lstIdColumns.Name = "lstIdColumns";
            lstIdColumns.Size = new System.Drawing.Size(309, 403);
            lstIdColumns.TabIndex = 2;
            lstIdColumns.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lstIdColumns_DrawItem);
            lstIdColumns.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstIdColumns_MouseDown);
            lstIdColumns.MouseEnter += new System.EventHandler(this.lstIdColumns_MouseEnter);
            lstIdColumns.MouseLeave += new System.EventHandler(this.lstIdColumns_MouseLeave);
            // 
            // cboRefSheets
            // 
            cboRefSheets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboRefSheets.Font = new System.Drawing.Font(
                "MS UI Gothic", 12F, (System.Drawing.FontStyle.Regular),
                System.Drawing.GraphicsUnit.Point, ((byte) (128)));
            cboRefSheets.FormattingEnabled = true;
            cboRefSheets.Location = new System.Drawing.Point(15, 63);
            cboRefSheets.Name = "cboRefSheets";
            cboRefSheets.Size = new System.Drawing.Size(309, 24);
            cboRefSheets.TabIndex = 0;
            cboRefSheets.SelectedIndexChanged += new System.EventHandler(this.cboRefSheets_SelectedIndexChanged);
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            ファイルToolStripMenuItem});
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(819, 26);
            menuStrip1.TabIndex = 5;
            menuStrip1.Text = "menuStrip1";
            // 
            // ファイルToolStripMenuItem
            // 
            ファイルToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            保存ToolStripMenuItem,
            名前を付けて保存ToolStripMenuItem,
            生成するToolStripMenuItem,
            閉じるToolStripMenuItem});
            ファイルToolStripMenuItem.Name = "ファイルToolStripMenuItem";
            ファイルToolStripMenuItem.Size = new System.Drawing.Size(68, 22);
            ファイルToolStripMenuItem.Text = "ファイル";
            // 
            // 保存ToolStripMenuItem
            // 
            保存ToolStripMenuItem.Image = global::DorlaNex.ExcelAddin.Properties.Resources.saveHS;
            保存ToolStripMenuItem.Name = "保存ToolStripMenuItem";
            保存ToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            保存ToolStripMenuItem.Text = "保存";
            保存ToolStripMenuItem.Click += new System.EventHandler(this.保存ToolStripMenuItem_Click);
            // 
            // 名前を付けて保存ToolStripMenuItem
            // 
            名前を付けて保存ToolStripMenuItem.Name = "名前を付けて保存ToolStripMenuItem";
            名前を付けて保存ToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            名前を付けて保存ToolStripMenuItem.Text = "名前を付けて保存";
            名前を付けて保存ToolStripMenuItem.Click += new System.EventHandler(this.名前を付けて保存ToolStripMenuItem_Click);
            // 
            // 生成するToolStripMenuItem
            // 
            生成するToolStripMenuItem.Image = global::DorlaNex.ExcelAddin.Properties.Resources._112_UpArrowLong_Green_48x48_72;
            生成するToolStripMenuItem.Name = "生成するToolStripMenuItem";
            生成するToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            生成するToolStripMenuItem.Text = "生成する";
            生成するToolStripMenuItem.Click += new System.EventHandler(this.生成するToolStripMenuItem_Click);
            // 
            // 閉じるToolStripMenuItem
            // 
            閉じるToolStripMenuItem.Name = "閉じるToolStripMenuItem";
            閉じるToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            閉じるToolStripMenuItem.Text = "閉じる";
            閉じるToolStripMenuItem.Click += new System.EventHandler(this.閉じるToolStripMenuItem_Click);
            // 
            // saveFileDialog
            // 
            saveFileDialog.DefaultExt = "xml";
            saveFileDialog.Filter = "XMLデータファイル|*.xml";
            saveFileDialog.RestoreDirectory = true;
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            statusLabel});
            statusStrip1.Location = new System.Drawing.Point(0, 612);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(819, 23);
            statusStrip1.TabIndex = 6;
            statusStrip1.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new System.Drawing.Size(56, 18);
            statusLabel.Text = "準備完了";
            // 
            // btnSeisei
            // 
            btnSeisei.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnSeisei.Image = global::DorlaNex.ExcelAddin.Properties.Resources._112_UpArrowLong_Green_16x16_72;
            btnSeisei.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnSeisei.Location = new System.Drawing.Point(533, 574);
            btnSeisei.Name = "btnSeisei";
            btnSeisei.Size = new System.Drawing.Size(91, 23);
            btnSeisei.TabIndex = 7;
            btnSeisei.Text = "生成する";
            btnSeisei.UseVisualStyleBackColor = true;
            btnSeisei.Click += new System.EventHandler(this.btnSeisei_Click);
            // 
            // frmMapping
            // 
            AllowDrop = true;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(819, 635);
            Controls.Add(btnSeisei);
            Controls.Add(statusStrip1);
            Controls.Add(grp);
            Controls.Add(menuStrip1);
            Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            MainMenuStrip = menuStrip1;
            this.Name = "frmMapping";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "マッピング";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMapping_FormClosing);
            Controls.SetChildIndex(menuStrip1, 0);
            Controls.SetChildIndex(grp, 0);
            Controls.SetChildIndex(btnSave, 0);
            Controls.SetChildIndex(btnClose, 0);
            Controls.SetChildIndex(statusStrip1, 0);
            Controls.SetChildIndex(btnSeisei, 0);
            grp.ResumeLayout(false);
            grp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (pictureBox1)).EndInit();
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
