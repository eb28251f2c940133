/*
 * Shows a single image in a 16 by 16 control whose picture box fills the whole surface and scales
 * the image with Zoom. The Icon property swaps the image and takes over disposing the old one, and
 * ToolTipText attaches hover text to the picture box. Clicks and mouse presses on the picture box
 * are re-raised as this control's own Click and MouseDown, so a parent can listen on this control
 * alone. InitializeComponent must run before SetupCustomEvents, since the picture box is created
 * there.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
    /// <summary>
    /// 步骤标题的图标指示
    /// </summary>
    internal class StepTitleIcon : UserControl
    {
        #region 字段
        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 图标图片框
        /// </summary>
        protected System.Windows.Forms.PictureBox m_Icon;

        /// <summary>
        /// 鼠标提示
        /// </summary>
        protected System.Windows.Forms.ToolTip m_ToolTip;
        #endregion

        #region 公共属性
        /// <summary>
        /// 图标
        /// </summary>
        public Image Icon
        {
            get
            {
                Precondition.ObjectNotNull(this.m_Icon, "m_Icon");

                return this.m_Icon.Image;
            }
            set
            {
                // The old image is disposed before the new one is assigned, so the control owns
                // every image handed to it, and a caller still holding the previous Image must not
                // draw it after replacing it.
                if (this.m_Icon.Image != null)
                {
                    // 释放原图像资源
                    this.m_Icon.Image.Dispose();
                    this.m_Icon.Image = null;
                }

                // A null value leaves the picture box showing nothing.
                this.m_Icon.Image = value;
            }
        }

        /// <summary>
        /// 鼠标提示文本
        /// </summary>
        public string ToolTipText
        {
            get
            {
                Precondition.ObjectNotNull(this.m_ToolTip, "m_ToolTip");

                // The tooltip is registered on the picture box, which covers the whole control and
                // so is what the pointer actually hovers over.
                return this.m_ToolTip.GetToolTip(this.m_Icon);
            }
            set
            {
                Precondition.ObjectNotNull(this.m_ToolTip, "m_ToolTip");
                Precondition.ObjectNotNull(this.m_Icon, "m_Icon");

                this.m_ToolTip.SetToolTip(this.m_Icon, value);
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public StepTitleIcon()
        {
            // 此调用是用窗体设计器所必需的
            this.InitializeComponent();

            // 设置自定义的事件
            this.SetupCustomEvents();
        }
        #endregion


        #region 自定义方法
        /// <summary>
        /// 设置自定义的控件事件处理器
        /// </summary>
        private void SetupCustomEvents()
        {
            // 图标事件
            this.m_Icon.Click += new EventHandler(OnClick);
            // The picture box is docked Fill at (0, 0), so the coordinates it reports equal this
            // control's own: a press at (5, 7) on the image is re-raised unchanged as (5, 7).
            this.m_Icon.MouseDown += new MouseEventHandler(OnMouseDown);
        }
        #endregion

        #region 事件处理器
        /// <summary>
        /// 鼠标按键事件处理器
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // 触发鼠标按键事件
            this.OnMouseDown(e);
        }

        /// <summary>
        /// 鼠标单击事件处理器
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void OnClick(object sender, EventArgs e)
        {
            // 触发鼠标单击事件
            this.OnClick(e);
        }
        #endregion


        #region 释放管理资源
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is the container the tooltip was created with, so disposing it also
            // releases the tooltip.
            if (disposing
                && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


        #region 窗体设计器所生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_Icon = new System.Windows.Forms.PictureBox();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_Icon)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Icon
            // 
            this.m_Icon.BackColor = System.Drawing.Color.Transparent;
            this.m_Icon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Icon.Location = new System.Drawing.Point(0, 0);
            this.m_Icon.Margin = new System.Windows.Forms.Padding(0);
            this.m_Icon.Name = "m_Icon";
            this.m_Icon.Size = new System.Drawing.Size(16, 16);
            this.m_Icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.m_Icon.TabIndex = 0;
            this.m_Icon.TabStop = false;
            // 
            // StepTitleIcon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_Icon);
            this.Name = "StepTitleIcon";
            this.Size = new System.Drawing.Size(16, 16);
            ((System.ComponentModel.ISupportInitialize)(this.m_Icon)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
