using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;

using RallaLia.PKM.HierarchyTaskLinking.Properties;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
	/// <summary>
	/// Properties panel for the display message action.
	/// </summary>
	[GenericActionInformation( 
		"5EBC60EF-2511-4619-998C-E0BB464991ED", 
		"Display message", 
		100, 
		"Tools.bmp",
		typeof( RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties.MessageBoxActionProperties),
		typeof( RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties.MessageBoxActionProperties))]
	public class MessageBoxActionProperties : ActionPropertiesBase
	{
		private MessageBoxAction m_Action;
		private IContainer components;
		private Label label1;
		private TextBox m_MessageTextBox;

		/// <summary>
		/// Creates a new instance of a derived task action properties class.
		/// </summary>
		public MessageBoxActionProperties()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must run after InitializeComponent and before Icon is read, which expects at least
			// one image.
			PopulateImageLists();
			m_ActionType = "Display message";
			// Kept equal to the order value of 100 given in the GenericActionInformation
			// attribute.
			m_OrderValue = OrderValue;
			m_MessageTextBox.TextChanged += new EventHandler( OnMessageTextChanged);
		}

		/// <summary>
		/// Gets/sets the Action
		/// </summary>
		public override RallaLia.Extensibility.Plugins.Tasks.ITaskAction Action
		{
			get
			{
				return m_Action;
			}
			set
			{
				// A non-MessageBoxAction value leaves m_Action null and the text box unchanged, so
				// a later edit fails the check in OnMessageTextChanged.
				m_Action = value as MessageBoxAction;
				if (m_Action != null)
				{
					// Setting Text raises TextChanged, which writes the same message back into the
					// action.
					m_MessageTextBox.Text = m_Action.Message;
				}
			}
		}

		/// <summary>
		/// Gets the icon image associated with this task.
		/// </summary>
		public override Image Icon
		{
			get
			{ 
				Precondition.Check( IconImageList.Images.Count > 0, "Icon missing");
				// Only the first image is used; PopulateImageLists clears the list so this is
				// always the display message icon.
				return IconImageList.Images[ 0];
			}
		}

		/// <summary>
		/// Creates a new ITaskAction instance
		/// </summary>
		public override RallaLia.Extensibility.Plugins.Tasks.ITaskAction NewActionInstance
		{
			get
			{
				// Each call returns a new action bound to the current m_Step.
				return new MessageBoxAction( m_Step);
			}
		}

		/// <summary>
		/// Validate the selected instruction
		/// </summary>
		/// <param name="step">Step on which to check action</param>
		/// <param name="actionSequence">Action sequence</param>
		/// <returns>If can action can be performed</returns>
		public override bool ValidateAction( RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step, RallaLia.Extensibility.Producer.Tasks.ActionSequence actionSequence)
		{
			// The message action is accepted on any step and in any action sequence.
			return true;
		}

		// Invoked when the message text is changed
		private void OnMessageTextChanged( object sender, EventArgs e)
		{
			// The text box must not be edited before Action is assigned a MessageBoxAction.
			Precondition.ObjectNotNull( m_Action, "m_Action");
			m_Action.Message = m_MessageTextBox.Text;
		}

		// Popualte the image lists used to represent the toolbar and treeview icons
		private void PopulateImageLists()
		{
			IconImageList.Images.Clear();
			IconImageList.Images.Add( Properties.Resources.DisplayMessage);
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing)
		{
			if( disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.m_MessageTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 3, 47);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 108, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Type in the message:";
			// 
			// m_MessageTextBox
			// 
			this.m_MessageTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_MessageTextBox.Location = new System.Drawing.Point( 3, 66);
			this.m_MessageTextBox.MaxLength = 0;
			this.m_MessageTextBox.Multiline = true;
			this.m_MessageTextBox.Name = "m_MessageTextBox";
			this.m_MessageTextBox.Size = new System.Drawing.Size( 219, 148);
			this.m_MessageTextBox.TabIndex = 1;
			// 
			// MessageBoxActionProperties
			// 
			this.Controls.Add( this.m_MessageTextBox);
			this.Controls.Add( this.label1);
			this.Name = "MessageBoxActionProperties";
			this.Size = new System.Drawing.Size( 225, 250);
			this.ResumeLayout( false);
			this.PerformLayout();
		}
		#endregion

		private static readonly int OrderValue = 100;
	}
}
