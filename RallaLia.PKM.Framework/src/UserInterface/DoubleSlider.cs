/*
 * Implements a range control with two draggable thumb panels on a horizontal bar, reporting each
 * thumb's position as a percentage of the bar. Dragging goes through the pressed flags: a
 * mouse-down flags a thumb, and each mouse-move turns the thumb-relative X into a control X and
 * passes it to MoveCursor, which clamps it to the bar and hands it to CollideCursor. CollideCursor
 * keeps the thumbs at least CollisionGap pixels apart by pushing the other thumb, moves the
 * focused thumb and, when it actually moved, raises Changed carrying both percentages. The percent
 * setters take the same clamping path through the MoveCursor overload that names the thumb, so
 * they ignore the pressed flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.Framework.UserInterface 
{
	/// <summary>
	/// Summary description for DoubleSlider.
	/// </summary>
	public class DoubleSlider : UserControl
	{
		/// <summary>
		/// Used as the decimal places when rounding the fraction of the bar, so percentages keep
		/// one decimal: a fraction of 0.27546 rounds to 0.275 and is reported as 27.5.
		/// </summary>
		private static readonly int NumberOfSignificantDigitsForPercentage = 3;
		// Slider arguments class.
		internal class Arguments : EventArgs
		{
			// Member variables.
			private Values m_Values;
			
			// Constructors.
			public Arguments(Values values)
			{
				m_Values = values;
			}

			/// <summary>
			/// Inner class to hold slider arguments.
			/// </summary>
			public class Values
			{
				// Member variables.
				private double m_RightSlider;
				private double m_LeftSlider;

				/// <summary>
				/// Holds both thumb percentages as they were when Changed was raised; the values
				/// are not updated afterwards.
				/// </summary>
				public Values(double leftSlider, double rightSlider)
				{
					m_LeftSlider = leftSlider;
					m_RightSlider = rightSlider;
				}

				// Public properties.
				public double LeftSlider
				{
					get { return m_LeftSlider; }
				}
				public double RightSlider
				{
					get { return m_RightSlider; }
				}
			}

			// Public properties.
			public Values ValueObject
			{
				get { return m_Values;  }
			}
		}

		// Public delegates
		public delegate void ChangedEventHandler(object sender, EventArgs e);
		// Public events.
		public event ChangedEventHandler Changed;
		// Public enums.
		public enum FocusedSlider {LeftSlider, RightSlider};
		
		// Private members 
		private static readonly int CollisionGap = 5;
		/// <summary>
		/// Backing stores for LeftSliderValue and RightSliderValue; their getters may overwrite
		/// them with the current percentage position, so a value set here is not always the value
		/// read back.
		/// </summary>
		private double m_LeftSliderValue;
		private double m_RightSliderValue;
		/// <summary>
		/// Drag state: set by a thumb's MouseDown, cleared by its MouseUp, and read by
		/// MoveCursor(int), which moves only the flagged thumb and checks the left flag first.
		/// </summary>
		private bool m_LeftSliderPressed;
		private bool m_RightSliderPressed;

		/// <summary>
		/// Defines the track: every clamp and percentage uses its X and Width, while the groove
		/// panel takes no part in the arithmetic.
		/// </summary>
		private System.Windows.Forms.GroupBox m_HorizontalBar;
		private System.Windows.Forms.Panel m_LeftSlider;
		private System.Windows.Forms.Panel m_RightSlider;
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Panel m_GroovePanel;

		// Public Properties. 
		// Temporary properties.
		public int LeftSliderLocation
		{
			// These pixel properties write thumb and bar positions directly, bypassing clamping
			// and collision and raising no Changed event.
			get { return m_LeftSlider.Location.X; }
			set 
			{
				Point LeftSliderLocation = new Point(value, m_LeftSlider.Location.Y);
				m_LeftSlider.Location = LeftSliderLocation;
			}
		}
		public int LeftSliderWidth
		{
			get { return m_LeftSlider.Width; }
			set	{ m_LeftSlider.Width = value; }
		}

		public int HorizontalBarLocation
		{
			get { return m_HorizontalBar.Location.X; }
			set 
			{
				Point HorizontalBarLocation = new Point(value, m_HorizontalBar.Location.Y);
				m_HorizontalBar.Location = HorizontalBarLocation;
			}
		}

		public int RightSliderLocation
		{
			get { return m_RightSlider.Location.X; }
			set 
			{
				Point RightSliderLocation = new Point(value, m_RightSlider.Location.Y);
				m_RightSlider.Location = RightSliderLocation;
			}
		}
		public int RightSliderWidth
		{
			get { return m_RightSlider.Width; }
			set	{ m_RightSlider.Width = value; }
		}
	
		/// <summary>
		/// Divides the left thumb's X by the bar's right end minus the left thumb's width. With bar
		/// X 10, width 200 and a 10-pixel thumb the divisor is 200, so X 55 gives 0.275 and 27.5
		/// percent; because the setter scales by the bar width alone, a set followed by a get
		/// returns the same percentage only when bar X equals the thumb width.
		/// </summary>
		public double LeftSliderPositionInPercent
		{
			get 
			{
				decimal LeftSliderPositionInPercent = 0;

				Point LeftSliderLocation = m_LeftSlider.Location;
				// Round percentage to 3 significant digits.
				LeftSliderPositionInPercent = Math.Round(
					Convert.ToDecimal((decimal) LeftSliderLocation.X / 
					((decimal) m_HorizontalBar.Location.X + (decimal) m_HorizontalBar.Width - (decimal) m_LeftSlider.Width)),
					NumberOfSignificantDigitsForPercentage);
				return (Convert.ToDouble(LeftSliderPositionInPercent * 100));
			}
			set
			{
				// We are setting the percentage of this location.
				// Calculate the absolute position. 
				double absoluteLeftSliderPosition = (double)value / 100;
				// Adds the thumb width because the MoveCursor overload subtracts it again: 27.5
				// percent of a 200-pixel bar with a 10-pixel thumb gives 65, and the thumb lands
				// at X 55. The total is rounded half to even (64.5 becomes 64) and must fit a
				// 16-bit integer, or Convert.ToInt16 throws OverflowException.
				absoluteLeftSliderPosition = absoluteLeftSliderPosition * m_HorizontalBar.Width + m_LeftSlider.Width;
				
				// Call Move cursor at the end of the function because we need a 
				// transparent function just like Side Bearing Height.
				MoveCursor((int)Convert.ToInt16(Math.Round(Convert.ToDecimal(absoluteLeftSliderPosition), 0)), FocusedSlider.LeftSlider);
			}
		}

		/// <summary>
		/// Divides the right thumb's X minus the left thumb's width by the same divisor as the left
		/// percentage; the setter places the right thumb at percent times bar width plus left
		/// width, so 50 percent of 200 with a 10-pixel left thumb gives X 110.
		/// </summary>
		public double RightSliderPositionInPercent
		{
			get 
			{
				decimal RightSliderPositionInPercent = 0;

				Point RightSliderLocation = m_RightSlider.Location;

				// Round percentage to 3 significant digits.
				RightSliderPositionInPercent = Math.Round(
					Convert.ToDecimal(((decimal) RightSliderLocation.X - (decimal) m_LeftSlider.Width) / 
					((decimal) m_HorizontalBar.Location.X + (decimal) m_HorizontalBar.Width - (decimal) m_LeftSlider.Width)),
					NumberOfSignificantDigitsForPercentage);
				return (Convert.ToDouble(RightSliderPositionInPercent * 100));
			}
			set
			{
				double absoluteRightSliderPosition = (double)value / 100;
				absoluteRightSliderPosition = absoluteRightSliderPosition * m_HorizontalBar.Width + m_LeftSlider.Width;
				
				// Unlike the left setter, the added offset is not removed again, so this value
				// becomes the right thumb's X itself before clamping.
				MoveCursor((int)Convert.ToInt16(Math.Round(Convert.ToDecimal(absoluteRightSliderPosition), 0)), FocusedSlider.RightSlider);
			}
		}
		
		/// <summary>
		/// Rounds the stored value to one decimal; if that text ends in 0 or 5, or the raw text has
		/// no decimal point, the getter overwrites the stored value with
		/// LeftSliderPositionInPercent and returns it. For example 12.34 rounds to 12.3 and is
		/// kept, while 12.5 or 40 is replaced by the thumb's position. The non-short-circuit |
		/// evaluates all three tests.
		/// </summary>
		public double LeftSliderValue
		{
			get 
			{	
				// convert double to decimal to round it.
				decimal LeftSliderValueInDecimal = Math.Round((decimal) m_LeftSliderValue, 1);
				if (LeftSliderValueInDecimal.ToString().EndsWith("0") | 
					Math.Round((decimal) m_LeftSliderValue, 1).ToString().EndsWith("5") | 
					m_LeftSliderValue.ToString().IndexOf(".") == -1) 
				{
					m_LeftSliderValue = LeftSliderPositionInPercent;
				}
				return m_LeftSliderValue; 
			}
			set { m_LeftSliderValue = value;}
		}

		/// <summary>
		/// Same rule as LeftSliderValue, falling back to RightSliderPositionInPercent.
		/// </summary>
		public double RightSliderValue
		{
			get 
			{	
				// convert double to decimal to round it.
				decimal RightSliderValueInDecimal = Math.Round((decimal) m_RightSliderValue, 1);
				if (RightSliderValueInDecimal.ToString().EndsWith("0") | 
					Math.Round((decimal) m_RightSliderValue, 1).ToString().EndsWith("5") | 
					m_RightSliderValue.ToString().IndexOf(".") == -1) 
				{
					m_RightSliderValue = RightSliderPositionInPercent;
				}
				return m_RightSliderValue; 
			}
			set { m_RightSliderValue = value;}
		}

		
		// Public Constructors.	
		public DoubleSlider()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// The panels exist only after InitializeComponent, so the handlers are attached here;
			// both MouseMove handlers feed the same flag-driven MoveCursor.
			this.m_LeftSlider.MouseDown += new MouseEventHandler(this.m_LeftSlider_MouseDown);
			this.m_LeftSlider.MouseUp += new MouseEventHandler(this.m_LeftSlider_MouseUp);
			this.m_RightSlider.MouseDown += new MouseEventHandler(this.m_RightSlider_MouseDown);
			this.m_RightSlider.MouseUp += new MouseEventHandler(this.m_RightSlider_MouseUp);
			this.m_LeftSlider.MouseMove += new MouseEventHandler(this.m_LeftSlider_MouseMove);
			this.m_RightSlider.MouseMove += new MouseEventHandler(this.m_RightSlider_MouseMove);
		}

		/// <summary>
		/// Positions and sizes come from the resource file; controls added earlier sit higher in
		/// the z-order, so the right thumb is drawn over the left, and both over the bar and the
		/// groove.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DoubleSlider));
			this.m_HorizontalBar = new System.Windows.Forms.GroupBox();
			this.m_LeftSlider = new System.Windows.Forms.Panel();
			this.m_RightSlider = new System.Windows.Forms.Panel();
			this.m_GroovePanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// m_HorizontalBar
			// 
			resources.ApplyResources(this.m_HorizontalBar, "m_HorizontalBar");
			this.m_HorizontalBar.Name = "m_HorizontalBar";
			this.m_HorizontalBar.TabStop = false;
			// 
			// m_LeftSlider
			// 
			resources.ApplyResources(this.m_LeftSlider, "m_LeftSlider");
			this.m_LeftSlider.BackColor = System.Drawing.SystemColors.Control;
			this.m_LeftSlider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_LeftSlider.ForeColor = System.Drawing.SystemColors.Control;
			this.m_LeftSlider.Name = "m_LeftSlider";
			this.m_LeftSlider.TabStop = true;
			// 
			// m_RightSlider
			// 
			resources.ApplyResources(this.m_RightSlider, "m_RightSlider");
			this.m_RightSlider.BackColor = System.Drawing.SystemColors.Control;
			this.m_RightSlider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_RightSlider.ForeColor = System.Drawing.SystemColors.Control;
			this.m_RightSlider.Name = "m_RightSlider";
			this.m_RightSlider.TabStop = true;
			// 
			// m_GroovePanel
			// 
			resources.ApplyResources(this.m_GroovePanel, "m_GroovePanel");
			this.m_GroovePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_GroovePanel.Name = "m_GroovePanel";
			// 
			// DoubleSlider
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_RightSlider);
			this.Controls.Add(this.m_LeftSlider);
			this.Controls.Add(this.m_HorizontalBar);
			this.Controls.Add(this.m_GroovePanel);
			this.Name = "DoubleSlider";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Clamps a drag position and passes it to CollideCursor for whichever thumb is flagged;
		/// with no flag set it does nothing. The left thumb's X stays between bar X minus its width
		/// and bar end minus its width, the right thumb's between bar X and bar end: with bar X 10,
		/// width 200 and 10-pixel thumbs that is 0 to 200 and 10 to 210.
		/// </summary>
		public void MoveCursor(int mousePlacement)
		{
			if (m_LeftSliderPressed)
			{
				Point leftSliderLocation = new Point(mousePlacement, m_LeftSlider.Location.Y);
				if (leftSliderLocation.X < m_HorizontalBar.Location.X - m_LeftSlider.Width)
				{
					leftSliderLocation.X = m_HorizontalBar.Location.X - m_LeftSlider.Width;
				}
				else if (leftSliderLocation.X > m_HorizontalBar.Location.X + m_HorizontalBar.Width - m_LeftSlider.Width)
				{
					leftSliderLocation.X = m_HorizontalBar.Location.X + m_HorizontalBar.Width - m_LeftSlider.Width;
				}
				CollideCursor(FocusedSlider.LeftSlider, ref leftSliderLocation);
				return;
			}
			if (m_RightSliderPressed)
			{
				Point rightSliderLocation = new Point(mousePlacement, m_RightSlider.Location.Y);
				if (rightSliderLocation.X < m_HorizontalBar.Location.X)
				{
					rightSliderLocation.X = m_HorizontalBar.Location.X;
				}
				else if (rightSliderLocation.X > m_HorizontalBar.Location.X + m_HorizontalBar.Width)
				{
					rightSliderLocation.X = m_HorizontalBar.Location.X + m_HorizontalBar.Width;
				}
				CollideCursor(FocusedSlider.RightSlider, ref rightSliderLocation);
				return;
			}
		}

		/// <summary>
		/// Moves the named thumb regardless of the pressed flags. For the left thumb the location
		/// marks its right edge, so the width is subtracted; for the right thumb it is the X
		/// itself. Clamping matches the flag-driven overload.
		/// </summary>
		public void MoveCursor(int absoluteLocation, FocusedSlider targetSlider)
		{
			if (targetSlider == FocusedSlider.LeftSlider)
			{
				Point LeftSliderLocation = new Point(absoluteLocation- m_LeftSlider.Width, m_LeftSlider.Location.Y);
				if (LeftSliderLocation.X < m_HorizontalBar.Location.X - m_LeftSlider.Width)
				{
					LeftSliderLocation.X = m_HorizontalBar.Location.X - m_LeftSlider.Width;
				}
				else if (LeftSliderLocation.X > m_HorizontalBar.Location.X + m_HorizontalBar.Width - m_LeftSlider.Width)
				{
					LeftSliderLocation.X = m_HorizontalBar.Location.X + m_HorizontalBar.Width - m_LeftSlider.Width;
				}
				CollideCursor(FocusedSlider.LeftSlider, ref LeftSliderLocation);
				return;
			}
			if (targetSlider == FocusedSlider.RightSlider)
			{
				Point RightSliderLocation = new Point(absoluteLocation , m_RightSlider.Location.Y);
				if (RightSliderLocation.X < m_HorizontalBar.Location.X)
				{
					RightSliderLocation.X = m_HorizontalBar.Location.X;
				}
				else if (RightSliderLocation.X > m_HorizontalBar.Location.X + m_HorizontalBar.Width)
				{
					RightSliderLocation.X = m_HorizontalBar.Location.X + m_HorizontalBar.Width;
				}
				CollideCursor(FocusedSlider.RightSlider, ref RightSliderLocation);
				return;
			}
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// A press on one thumb while the other is flagged only clears the other's flag and
		/// returns, so this thumb is not flagged until it is pressed again.
		/// </summary>
		private void m_LeftSlider_MouseDown(object sender, System.Windows.Forms.MouseEventArgs unused)
		{
			if (m_RightSliderPressed)
			{
				m_RightSliderPressed = false;
				return;
			}
			m_LeftSliderPressed = true;
		}

		private void m_RightSlider_MouseDown(object sender, System.Windows.Forms.MouseEventArgs unused)
		{
			if (m_LeftSliderPressed)
			{
				m_LeftSliderPressed= false;
				return;
			}
			m_RightSliderPressed = true;
		}

		private void m_LeftSlider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs unused)
		{
			m_LeftSliderPressed = false;
		}
		private void m_RightSlider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs unused)
		{
			m_RightSliderPressed = false;
		}

		/// <summary>
		/// Keeps the left thumb's right edge at least CollisionGap pixels before the right thumb by
		/// pushing the other thumb, then moves the focused thumb and raises Changed only if its
		/// location differs. The pushed thumb is moved directly and raises no event of its own.
		/// </summary>
		private void CollideCursor(FocusedSlider slider, ref Point newSliderLocation )
		{
			if (slider == FocusedSlider.LeftSlider)
			{
				// see if we are crossing each others' turf. 
				if (newSliderLocation.X + m_LeftSlider.Width + CollisionGap > m_RightSlider.Location.X)
				{
				
					// well, we are cleverly keep right slider from going over 100% percent
					// However, the right slider can easily get behind the left slider in which
					// case we cannot access the left slider.
					if (newSliderLocation.X + m_LeftSlider.Width + CollisionGap > m_HorizontalBar.Location.X + m_HorizontalBar.Width - CollisionGap)
					{
						// With bar X 10, width 200, gap 5 and a 10-pixel left thumb, any X past
						// 190 becomes 195, which puts the pushed right thumb at 210, the bar's
						// end.
						newSliderLocation.X = m_HorizontalBar.Location.X + m_HorizontalBar.Width - CollisionGap - m_LeftSlider.Width;
					}

					Point rightSlideLocation = new Point(newSliderLocation.X + m_LeftSlider.Width + CollisionGap, m_RightSlider.Location.Y);
					m_RightSlider.Location = rightSlideLocation;
				}
				// only update if we are not in the same position
				if (! m_LeftSlider.Location.Equals(newSliderLocation))
				{
					m_LeftSlider.Location = newSliderLocation;
					OnChanged();
				}
			}
			else if (slider == FocusedSlider.RightSlider)
			{
				// see if we are crossing each others' turf. 
				if (m_LeftSlider.Location.X + m_LeftSlider.Width + CollisionGap > newSliderLocation.X)
				{
					
					// well, we are cleverly keep right slider from going over 100% percent
					// However, the right slider can easily get behind the left slider in which
					// case we cannot access the left slider.
					if (newSliderLocation.X - m_LeftSlider.Width - CollisionGap < m_HorizontalBar.Location.X - m_LeftSlider.Width)
					{
						// With bar X 10 and gap 5, any right X under 15 becomes 15, which puts the
						// pushed left thumb at bar X minus its width, the lowest position its
						// clamp allows.
						newSliderLocation.X = m_HorizontalBar.Location.X + CollisionGap;
					}

					Point LeftSlideLocation = new Point(newSliderLocation.X - m_LeftSlider.Width - CollisionGap, m_LeftSlider.Location.Y);
					m_LeftSlider.Location = LeftSlideLocation;
				}
				// only update if we are not in the same position
				if (! m_RightSlider.Location.Equals(newSliderLocation))
				{
					m_RightSlider.Location = newSliderLocation;
					OnChanged();
				}
			}
		}

		private void m_LeftSlider_MouseMove(object sender, System.Windows.Forms.MouseEventArgs mouseDownArgument)
		{
			// The mouse X is relative to the thumb panel, so adding the panel's X gives the
			// position in this control; MoveCursor(int) then sets the flagged thumb's left edge to
			// that point. Moves with no thumb flagged change nothing but still repaint.
			int mousePlacement = m_LeftSlider.Location.X + mouseDownArgument.X;
			MoveCursor(mousePlacement);

			// Control needs to be redrawn every time.
			this.Refresh();
		}

		private void m_RightSlider_MouseMove(object sender, System.Windows.Forms.MouseEventArgs mouseDownArgument)
		{
			int mousePlacement = m_RightSlider.Location.X + mouseDownArgument.X;
			MoveCursor(mousePlacement);

			// Control needs to be redrawn every time.
			this.Refresh();
		}

		/// <summary>
		/// Raises nothing when there are no subscribers. Arguments is internal, so only code in
		/// this assembly can cast e to it and read the two percentages, which are computed fresh
		/// from the thumb positions.
		/// </summary>
		private void OnChanged()
		{
			if (Changed != null)
			{
				Changed(this, new Arguments( new Arguments.Values(LeftSliderPositionInPercent, RightSliderPositionInPercent)));
			}
		}
	}
}
