using Bentley.MicroStation.WinForms;
using System;
namespace MergeDgn2
{
     partial class NoModalForm
    {

    

        private System.Windows.Forms.ListBox lb_mergeFileFolder;
        private System.Windows.Forms.Button btn_AddPath;
        private System.Windows.Forms.Button btn_Merge;
        private System.Windows.Forms.Button btn_Close;
        private System.Windows.Forms.Button btn_removePath;
        private System.Windows.Forms.Button btn_removeAllPaths;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lb_mergeFileFolder = new System.Windows.Forms.ListBox();
            this.btn_AddPath = new System.Windows.Forms.Button();
            this.btn_Merge = new System.Windows.Forms.Button();
            this.btn_Close = new System.Windows.Forms.Button();
            this.btn_removePath = new System.Windows.Forms.Button();
            this.btn_removeAllPaths = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lb_mergeFileFolder
            // 
            this.lb_mergeFileFolder.FormattingEnabled = true;
            this.lb_mergeFileFolder.ItemHeight = 16;
            this.lb_mergeFileFolder.Location = new System.Drawing.Point(12, 12);
            this.lb_mergeFileFolder.Name = "lb_mergeFileFolder";
            this.lb_mergeFileFolder.Size = new System.Drawing.Size(418, 180);
            this.lb_mergeFileFolder.TabIndex = 0;
            // 
            // btn_AddPath
            // 
            this.btn_AddPath.Location = new System.Drawing.Point(12, 198);
            this.btn_AddPath.Name = "btn_AddPath";
            this.btn_AddPath.Size = new System.Drawing.Size(88, 23);
            this.btn_AddPath.TabIndex = 1;
            this.btn_AddPath.Text = "Add a path";
            this.btn_AddPath.UseVisualStyleBackColor = true;
            this.btn_AddPath.Click += new System.EventHandler(this.btn_AddPath_Click);
            // 
            // btn_Merge
            // 
            this.btn_Merge.Location = new System.Drawing.Point(12, 238);
            this.btn_Merge.Name = "btn_Merge";
            this.btn_Merge.Size = new System.Drawing.Size(75, 23);
            this.btn_Merge.TabIndex = 2;
            this.btn_Merge.Text = "Merge";
            this.btn_Merge.UseVisualStyleBackColor = true;
            this.btn_Merge.Click += new System.EventHandler(this.btn_Merge_Click);
            // 
            // btn_Close
            // 
            this.btn_Close.Location = new System.Drawing.Point(355, 238);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(75, 23);
            this.btn_Close.TabIndex = 3;
            this.btn_Close.Text = "Close";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // btn_removePath
            // 
            this.btn_removePath.Location = new System.Drawing.Point(156, 198);
            this.btn_removePath.Name = "btn_removePath";
            this.btn_removePath.Size = new System.Drawing.Size(103, 23);
            this.btn_removePath.TabIndex = 4;
            this.btn_removePath.Text = "Delete a path";
            this.btn_removePath.UseVisualStyleBackColor = true;
            this.btn_removePath.Click += new System.EventHandler(this.btn_removePath_Click);
            // 
            // btn_removeAllPaths
            // 
            this.btn_removeAllPaths.Location = new System.Drawing.Point(315, 198);
            this.btn_removeAllPaths.Name = "btn_removeAllPaths";
            this.btn_removeAllPaths.Size = new System.Drawing.Size(114, 23);
            this.btn_removeAllPaths.TabIndex = 5;
            this.btn_removeAllPaths.Text = "Delete all paths";
            this.btn_removeAllPaths.UseVisualStyleBackColor = true;
            this.btn_removeAllPaths.Click += new System.EventHandler(this.btn_removeAllPaths_Click);
            // 
            // NoModalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(442, 279);
            this.Controls.Add(this.btn_removeAllPaths);
            this.Controls.Add(this.btn_removePath);
            this.Controls.Add(this.btn_Close);
            this.Controls.Add(this.btn_Merge);
            this.Controls.Add(this.btn_AddPath);
            this.Controls.Add(this.lb_mergeFileFolder);
            this.Name = "NoModalForm";
            this.Text = "Merge Dgn (version V8i.1.0)";
            this.Load += new System.EventHandler(this.NoModalForm_Load);
            this.Resize += new System.EventHandler(this.NoModalForm_Resize);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
