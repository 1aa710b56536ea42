using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EagleZip
{
    partial class Form1
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true、破棄しない場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.btnCreateZip = new System.Windows.Forms.Button();
            this.txtEagleFolder = new System.Windows.Forms.TextBox();
            this.txtZipName = new System.Windows.Forms.TextBox();
            this.txtZipTarget = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.chk_webp = new System.Windows.Forms.CheckBox();
            this.chk_png = new System.Windows.Forms.CheckBox();
            this.groupBox_Chara = new System.Windows.Forms.GroupBox();
            this.rdo_manaka = new System.Windows.Forms.RadioButton();
            this.rdo_rinko = new System.Windows.Forms.RadioButton();
            this.rdo_nene = new System.Windows.Forms.RadioButton();
            this.groupBox_rate = new System.Windows.Forms.GroupBox();
            this.rdo_r15 = new System.Windows.Forms.RadioButton();
            this.rdo_r18 = new System.Windows.Forms.RadioButton();
            this.rdo_r18g = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.lbl_imgCount = new System.Windows.Forms.Label();
            this.lblWebpQuarity = new System.Windows.Forms.Label();
            this.groupBox_Chara.SuspendLayout();
            this.groupBox_rate.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCreateZip
            // 
            this.btnCreateZip.Location = new System.Drawing.Point(157, 443);
            this.btnCreateZip.Name = "btnCreateZip";
            this.btnCreateZip.Size = new System.Drawing.Size(150, 42);
            this.btnCreateZip.TabIndex = 0;
            this.btnCreateZip.Text = "Zip作成";
            this.btnCreateZip.UseVisualStyleBackColor = true;
            this.btnCreateZip.Click += new System.EventHandler(this.btnCreateZip_Click);
            // 
            // txtEagleFolder
            // 
            this.txtEagleFolder.Location = new System.Drawing.Point(157, 58);
            this.txtEagleFolder.Name = "txtEagleFolder";
            this.txtEagleFolder.Size = new System.Drawing.Size(628, 25);
            this.txtEagleFolder.TabIndex = 1;
            // 
            // txtZipName
            // 
            this.txtZipName.Location = new System.Drawing.Point(157, 387);
            this.txtZipName.Name = "txtZipName";
            this.txtZipName.Size = new System.Drawing.Size(628, 25);
            this.txtZipName.TabIndex = 2;
            // 
            // txtZipTarget
            // 
            this.txtZipTarget.Location = new System.Drawing.Point(157, 109);
            this.txtZipTarget.Name = "txtZipTarget";
            this.txtZipTarget.Size = new System.Drawing.Size(628, 25);
            this.txtZipTarget.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(118, 18);
            this.label1.TabIndex = 4;
            this.label1.Text = "Eagleフォルダ名";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 112);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 18);
            this.label2.TabIndex = 5;
            this.label2.Text = "Zip出力先";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 390);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 18);
            this.label3.TabIndex = 6;
            this.label3.Text = "Zipファイル名";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(791, 394);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(33, 18);
            this.label4.TabIndex = 7;
            this.label4.Text = ".zip";
            // 
            // chk_webp
            // 
            this.chk_webp.AutoSize = true;
            this.chk_webp.Location = new System.Drawing.Point(453, 454);
            this.chk_webp.Name = "chk_webp";
            this.chk_webp.Size = new System.Drawing.Size(178, 22);
            this.chk_webp.TabIndex = 8;
            this.chk_webp.Text = "webpで保存/品質：";
            this.chk_webp.UseVisualStyleBackColor = true;
            // 
            // chk_png
            // 
            this.chk_png.AutoSize = true;
            this.chk_png.Location = new System.Drawing.Point(329, 454);
            this.chk_png.Name = "chk_png";
            this.chk_png.Size = new System.Drawing.Size(107, 22);
            this.chk_png.TabIndex = 9;
            this.chk_png.Text = "pngチェック";
            this.chk_png.UseVisualStyleBackColor = true;
            // 
            // groupBox_Chara
            // 
            this.groupBox_Chara.Controls.Add(this.rdo_manaka);
            this.groupBox_Chara.Controls.Add(this.rdo_rinko);
            this.groupBox_Chara.Controls.Add(this.rdo_nene);
            this.groupBox_Chara.Location = new System.Drawing.Point(161, 159);
            this.groupBox_Chara.Name = "groupBox_Chara";
            this.groupBox_Chara.Size = new System.Drawing.Size(200, 196);
            this.groupBox_Chara.TabIndex = 10;
            this.groupBox_Chara.TabStop = false;
            this.groupBox_Chara.Text = "カノジョ";
            // 
            // rdo_manaka
            // 
            this.rdo_manaka.AutoSize = true;
            this.rdo_manaka.Location = new System.Drawing.Point(34, 137);
            this.rdo_manaka.Name = "rdo_manaka";
            this.rdo_manaka.Size = new System.Drawing.Size(69, 22);
            this.rdo_manaka.TabIndex = 2;
            this.rdo_manaka.Text = "愛花";
            this.rdo_manaka.UseVisualStyleBackColor = true;
            this.rdo_manaka.CheckedChanged += new System.EventHandler(this.rdo_manaka_CheckedChanged);
            // 
            // rdo_rinko
            // 
            this.rdo_rinko.AutoSize = true;
            this.rdo_rinko.Location = new System.Drawing.Point(34, 90);
            this.rdo_rinko.Name = "rdo_rinko";
            this.rdo_rinko.Size = new System.Drawing.Size(69, 22);
            this.rdo_rinko.TabIndex = 1;
            this.rdo_rinko.Text = "凛子";
            this.rdo_rinko.UseVisualStyleBackColor = true;
            this.rdo_rinko.CheckedChanged += new System.EventHandler(this.rdo_rinko_CheckedChanged);
            // 
            // rdo_nene
            // 
            this.rdo_nene.AutoSize = true;
            this.rdo_nene.Checked = true;
            this.rdo_nene.Location = new System.Drawing.Point(34, 46);
            this.rdo_nene.Name = "rdo_nene";
            this.rdo_nene.Size = new System.Drawing.Size(69, 22);
            this.rdo_nene.TabIndex = 0;
            this.rdo_nene.TabStop = true;
            this.rdo_nene.Text = "寧々";
            this.rdo_nene.UseVisualStyleBackColor = true;
            this.rdo_nene.CheckedChanged += new System.EventHandler(this.rdo_nene_CheckedChanged);
            // 
            // groupBox_rate
            // 
            this.groupBox_rate.Controls.Add(this.rdo_r15);
            this.groupBox_rate.Controls.Add(this.rdo_r18);
            this.groupBox_rate.Controls.Add(this.rdo_r18g);
            this.groupBox_rate.Location = new System.Drawing.Point(387, 159);
            this.groupBox_rate.Name = "groupBox_rate";
            this.groupBox_rate.Size = new System.Drawing.Size(200, 196);
            this.groupBox_rate.TabIndex = 11;
            this.groupBox_rate.TabStop = false;
            this.groupBox_rate.Text = "レーティング";
            // 
            // rdo_r15
            // 
            this.rdo_r15.AutoSize = true;
            this.rdo_r15.Location = new System.Drawing.Point(25, 137);
            this.rdo_r15.Name = "rdo_r15";
            this.rdo_r15.Size = new System.Drawing.Size(62, 22);
            this.rdo_r15.TabIndex = 5;
            this.rdo_r15.Text = "R15";
            this.rdo_r15.UseVisualStyleBackColor = true;
            this.rdo_r15.CheckedChanged += new System.EventHandler(this.rdo_r15_CheckedChanged);
            // 
            // rdo_r18
            // 
            this.rdo_r18.AutoSize = true;
            this.rdo_r18.Checked = true;
            this.rdo_r18.Location = new System.Drawing.Point(25, 90);
            this.rdo_r18.Name = "rdo_r18";
            this.rdo_r18.Size = new System.Drawing.Size(62, 22);
            this.rdo_r18.TabIndex = 4;
            this.rdo_r18.TabStop = true;
            this.rdo_r18.Text = "R18";
            this.rdo_r18.UseVisualStyleBackColor = true;
            this.rdo_r18.CheckedChanged += new System.EventHandler(this.rdo_r18_CheckedChanged);
            // 
            // rdo_r18g
            // 
            this.rdo_r18g.AutoSize = true;
            this.rdo_r18g.Location = new System.Drawing.Point(25, 46);
            this.rdo_r18g.Name = "rdo_r18g";
            this.rdo_r18g.Size = new System.Drawing.Size(74, 22);
            this.rdo_r18g.TabIndex = 3;
            this.rdo_r18g.Text = "R18G";
            this.rdo_r18g.UseVisualStyleBackColor = true;
            this.rdo_r18g.CheckedChanged += new System.EventHandler(this.rdo_r18g_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(164, 517);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(125, 18);
            this.label5.TabIndex = 12;
            this.label5.Text = "zip内の画像数：";
            // 
            // lbl_imgCount
            // 
            this.lbl_imgCount.AutoSize = true;
            this.lbl_imgCount.Location = new System.Drawing.Point(295, 517);
            this.lbl_imgCount.Name = "lbl_imgCount";
            this.lbl_imgCount.Size = new System.Drawing.Size(17, 18);
            this.lbl_imgCount.TabIndex = 13;
            this.lbl_imgCount.Text = "*";
            // 
            // lblWebpQuarity
            // 
            this.lblWebpQuarity.AutoSize = true;
            this.lblWebpQuarity.Location = new System.Drawing.Point(629, 456);
            this.lblWebpQuarity.Name = "lblWebpQuarity";
            this.lblWebpQuarity.Size = new System.Drawing.Size(17, 18);
            this.lblWebpQuarity.TabIndex = 14;
            this.lblWebpQuarity.Text = "*";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(895, 603);
            this.Controls.Add(this.lblWebpQuarity);
            this.Controls.Add(this.lbl_imgCount);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.groupBox_rate);
            this.Controls.Add(this.groupBox_Chara);
            this.Controls.Add(this.chk_png);
            this.Controls.Add(this.chk_webp);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtZipTarget);
            this.Controls.Add(this.txtZipName);
            this.Controls.Add(this.txtEagleFolder);
            this.Controls.Add(this.btnCreateZip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "EagleからZip作成";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox_Chara.ResumeLayout(false);
            this.groupBox_Chara.PerformLayout();
            this.groupBox_rate.ResumeLayout(false);
            this.groupBox_rate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnCreateZip;
        private System.Windows.Forms.TextBox txtEagleFolder;
        private System.Windows.Forms.TextBox txtZipName;
        private System.Windows.Forms.TextBox txtZipTarget;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chk_webp;
        private System.Windows.Forms.CheckBox chk_png;
        private System.Windows.Forms.GroupBox groupBox_Chara;
        private System.Windows.Forms.RadioButton rdo_nene;
        private System.Windows.Forms.GroupBox groupBox_rate;
        private System.Windows.Forms.RadioButton rdo_manaka;
        private System.Windows.Forms.RadioButton rdo_rinko;
        private System.Windows.Forms.RadioButton rdo_r15;
        private System.Windows.Forms.RadioButton rdo_r18;
        private System.Windows.Forms.RadioButton rdo_r18g;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lbl_imgCount;
        private System.Windows.Forms.Label lblWebpQuarity;
    }
}
