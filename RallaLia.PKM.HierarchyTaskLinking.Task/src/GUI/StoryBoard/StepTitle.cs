/*
 * Builds a 150 by 16 title strip for a storyboard step, with a StepTitleIcon docked to the left
 * and a label filling the rest that shows the title with an ellipsis when it does not fit. Setting
 * Title also puts the full text in the label's tooltip. Clicks or mouse presses on either child
 * are re-raised as this control's own events, so a parent only needs to listen on the strip.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard
{
    /// <summary>
    /// 故事板窗口步骤标题控件
    /// </summary>
    internal class StepTitle : UserControl
    {
        #region 字段
        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 指示图标
        /// </summary>
        private StepTitleIcon m_Icon;

        /// <summary>
        /// 标题标签
        /// </summary>
        private System.Windows.Forms.Label m_Title;

        /// <summary>
        /// 鼠标提示
        /// </summary>
        private System.Windows.Forms.ToolTip m_ToolTip;
        #endregion

        #region 公共属性
        /// <summary>
        /// 步骤标题
        /// </summary>
        public string Title
        {
            get { return m_Title.Text; }
            set
            {
                m_Title.Text = value;

                // The label cuts long text with an ellipsis, so the same text is set as its
                // tooltip to let the full title be read on hover.
                m_ToolTip.SetToolTip(m_Title, value);
            }
        }

        /// <summary>
        /// 图标指示
        /// </summary>
        public StepTitleIcon Icon
        {
            get { return m_Icon; }
            set { m_Icon = value; }
        }

        /// <summary>
        /// 步骤标题颜色
        /// </summary>
        public Color TitleColor
        {
            // This colours only the label background; the icon keeps the SystemColors.Info
            // background set in InitializeComponent.
            get { return m_Title.BackColor; }
            set { m_Title.BackColor = value; }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public StepTitle()
        {
            // 此调用是用窗体设计器所必需的
            InitializeComponent();

            // 设置自定义的事件
            this.SetupCustomEvents();
        }
        #endregion


        #region 自定义方法
        /// <summary>
        /// 设置自定义的控件事件处理器
        /// </summary>
        private void  SetupCustomEvents()
        {
            // A click on the icon's picture box arrives here in two steps: StepTitleIcon re-raises
            // it as its own Click, and this handler re-raises that as StepTitle's Click.
            this.m_Icon.Click += new EventHandler(OnClick);
            this.m_Title.Click += new EventHandler(OnClick);

            // Coordinates stay relative to the child that raised the event; the label begins at x
            // = 16, so a press 4 pixels into the label arrives with e.X = 4, not the 20 that
            // StepTitle itself would measure.
            this.m_Icon.MouseDown += new MouseEventHandler(OnMouseDown);
            this.m_Title.MouseDown += new MouseEventHandler(OnMouseDown);
        }
        #endregion

        #region 事件处理器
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
        #endregion


        #region 释放管理资源
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip created in InitializeComponent, so disposing it
            // releases that tooltip.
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
            this.m_Title = new System.Windows.Forms.Label();
            this.m_ToolTip = new ToolTip( this.components );
            this.m_Icon = new StepTitleIcon();
            this.SuspendLayout();
            // 
            // m_Title
            // 
            this.m_Title.AutoEllipsis = true;
            this.m_Title.BackColor = System.Drawing.SystemColors.Info;
            this.m_Title.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Title.Location = new System.Drawing.Point(16, 0);
            this.m_Title.Name = "m_Title";
            this.m_Title.Size = new System.Drawing.Size(134, 16);
            this.m_Title.TabIndex = 1;
            // 
            // m_Icon
            // 
            this.m_Icon.BackColor = System.Drawing.SystemColors.Info;
            this.m_Icon.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_Icon.Icon = null;
            this.m_Icon.Location = new System.Drawing.Point(0, 0);
            this.m_Icon.Margin = new System.Windows.Forms.Padding(0);
            this.m_Icon.Name = "m_Icon";
            this.m_Icon.Size = new System.Drawing.Size(16, 16);
            this.m_Icon.TabIndex = 0;
            this.m_Icon.ToolTipText = "";
            // 
            // StepTitle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_Title);
            this.Controls.Add(this.m_Icon);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "StepTitle";
            this.Size = new System.Drawing.Size(150, 16);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
