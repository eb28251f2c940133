/*
 * Wraps a ColorSlider whose range is the current animation's length in milliseconds. Progress
 * events from the bound AnimationManager move the thumb, and the user's scrolls set the player's
 * CurrentTime. ColorSlider raises MouseDown before its first Scroll and its final Scroll before
 * MouseUp, so BeginAnimationScan comes before the scrolls of a drag and EndAnimationScan after
 * them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Mobilizer.Animations;

namespace RallaLia.PKM.Mobilizer.UserInterface.Animations
{
	/// <summary>
	/// The slider under the workspace that shows and moves the playback time of the current
	/// animation.
	/// </summary>
	internal class AnimationSlider : UserControl, IAnimationPlayerControl
	{
		public event EventHandler PlayAnimation;
		public event EventHandler PauseAnimation;
		public event EventHandler StopAnimation;
		public event EventHandler BeginAnimationScan;
		public event EventHandler EndAnimationScan;

		private readonly ColorSlider m_Slider;
		private AnimationManager m_AnimationManager;
		private bool m_IsTaskInProgress;

		public AnimationSlider()
		{
			m_Slider = new ColorSlider();
			m_Slider.Dock = DockStyle.Fill;
			m_Slider.BackColor = Color.Transparent;
			// Steps are in the slider's units, milliseconds: the arrow keys move one second and
			// the page keys five.
			m_Slider.SmallChange = 1000u;
			m_Slider.LargeChange = 5000u;
			m_Slider.Enabled = false;
			m_Slider.Scroll += OnSliderScroll;
			m_Slider.MouseDown += OnSliderMouseDown;
			m_Slider.MouseUp += OnSliderMouseUp;
			Controls.Add(m_Slider);
			Height = 25;
		}

		public bool IsTaskInProgress
		{
			set
			{
				m_IsTaskInProgress = value;
				UpdateEnabledState();
			}
		}

		/// <summary>
		/// Binds the slider to an animation manager; null unbinds it.
		/// </summary>
		public void SetAnimationManager(AnimationManager manager)
		{
			// Unhooking the old manager first keeps it from moving this slider after the switch.
			if (m_AnimationManager != null)
			{
				m_AnimationManager.ProgressChanged -= OnProgressChanged;
				m_AnimationManager.AnimationListChanged -= OnAnimationListChanged;
			}
			m_AnimationManager = manager;
			if (m_AnimationManager != null)
			{
				m_AnimationManager.ProgressChanged += OnProgressChanged;
				m_AnimationManager.AnimationListChanged += OnAnimationListChanged;
			}
			ResetRange();
		}

		private void ResetRange()
		{
			m_Slider.Minimum = 0;
			// The length is truncated to whole milliseconds, e.g. 2 minutes gives 120000; with no
			// manager the range is 0..0.
			m_Slider.Maximum = m_AnimationManager == null ? 0 : (int)m_AnimationManager.AnimationLength.TotalMilliseconds;
			m_Slider.Value = 0;
			UpdateEnabledState();
		}

		private void UpdateEnabledState()
		{
			// Enabled only when no task is running, a manager is bound and the length is over zero
			// milliseconds.
			m_Slider.Enabled = !m_IsTaskInProgress && m_AnimationManager != null && m_Slider.Maximum > 0;
		}

		private void OnAnimationListChanged(object sender, EventArgs e)
		{
			ResetRange();
		}

		private void OnProgressChanged(TimeSpan currentPosition, TimeSpan totalLength)
		{
			if (m_Slider.Maximum != (int)totalLength.TotalMilliseconds)
			{
				m_Slider.Maximum = (int)totalLength.TotalMilliseconds;
				UpdateEnabledState();
			}
			// Setting Value does not raise Scroll, so progress updates are not written back to the
			// player.
			m_Slider.Value = (int)currentPosition.TotalMilliseconds;
		}

		private void OnSliderScroll(object sender, ScrollEventArgs e)
		{
			// With no player a scroll moves only the thumb.
			if (m_AnimationManager != null && m_AnimationManager.Player != null)
			{
				m_AnimationManager.Player.CurrentTime = TimeSpan.FromMilliseconds(e.NewValue);
			}
		}

		private void OnSliderMouseDown(object sender, MouseEventArgs e)
		{
			if (BeginAnimationScan != null)
			{
				BeginAnimationScan(this, EventArgs.Empty);
			}
		}

		private void OnSliderMouseUp(object sender, MouseEventArgs e)
		{
			if (EndAnimationScan != null)
			{
				EndAnimationScan(this, EventArgs.Empty);
			}
		}
	}
}
