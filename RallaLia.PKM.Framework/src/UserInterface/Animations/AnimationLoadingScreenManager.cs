/*
 * Shows a loading screen over a given rectangle only when a load outlasts a fixed delay, and hides
 * it when the load ends. Start raises a shared flag, takes the monitor of the flag's holder and
 * launches a worker thread. The worker sleeps for the delay and, if the flag is still set, shows
 * the screen, then blocks on that monitor until Stop clears the flag and releases it.
 */
using System.Drawing;
using System.Threading;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.UserInterface.Animations
{
	/// <summary>
	/// Class which manage the animation loading screen (start, display, stop).
	/// </summary>
	public static class AnimationLoadingScreenManager
	{
		#region Members

		private static Rectangle m_CurrentViewerRectangle = Rectangle.Empty;

		private static Thread m_DynamicAnimationLoadingThread = null;

		/// <summary>
		/// Serves as both the loading flag and the lock object, so the dialog thread can wait on
		/// the monitor the starting thread holds.
		/// </summary>
		private static BoolHolder m_IsAnimationLoading = new BoolHolder(false);

		private static readonly int TimeToWaitBeforeDisplayAnimationLoadingPopUp = 3000; // milliseconds

		#endregion

		#region Method

		#region StartAnimationLoadingScreen

		/// <summary>
		/// Start the animation loading screen.
		/// </summary>
		public static void StartAnimationLoadingScreen(Rectangle viewerRectangle)
		{
			Precondition.ArgumentNotNull(viewerRectangle, "viewerRectangle");

			m_IsAnimationLoading.Value = true;
			// Monitor.Exit must run on the thread that entered, so Start and Stop must be called
			// from the same thread, Start first.
			Monitor.Enter(m_IsAnimationLoading);
			m_CurrentViewerRectangle = viewerRectangle;

			m_DynamicAnimationLoadingThread = new Thread(DisplayAnimationLoadingScreen);
			m_DynamicAnimationLoadingThread.Start();
		}

		#endregion

		#region StopAnimationLoadingScreen

		/// <summary>
		/// Stop the animation loading screen.
		/// </summary>
		public static void StopAnimationLoadingScreen()
		{
			// Clearing the flag before releasing lets a still-sleeping worker skip the dialog:
			// stop after 1000 ms, and the worker wakes at 3000 ms, sees false, shows nothing.
			m_IsAnimationLoading.Value = false;
			Monitor.Exit(m_IsAnimationLoading);
		}

		#endregion

		#region DisplayAnimationLoadingScreen

		/// <summary>
		/// Display the animation loading screen if the timespan between start and stop is
		/// higher than the 'TimeToWaitBeforeDisplayAnimationLoadingPopUp'
		/// </summary>
		private static void DisplayAnimationLoadingScreen()
		{
			try
			{
				Thread.Sleep(TimeToWaitBeforeDisplayAnimationLoadingPopUp);

				if (m_IsAnimationLoading.Value)
				{
					ShowAnimationLoadingDialog();
				}
			}
			finally
			{
				Thread.CurrentThread.Abort();
			}
		}

		private static void ShowAnimationLoadingDialog()
		{
			using (AnimationLoadingScreen animationLoadingScreen = new AnimationLoadingScreen())
			{
				animationLoadingScreen.ActivateScreen(m_CurrentViewerRectangle.Location,
					m_CurrentViewerRectangle.Size);
				// Blocks until StopAnimationLoadingScreen releases the monitor, which keeps the
				// screen visible for the rest of the load.
				Monitor.Enter(m_IsAnimationLoading);
				try
				{
					animationLoadingScreen.DeactivateScreen();
				}
				finally
				{
					Monitor.Exit(m_IsAnimationLoading);
				}
			}
		}

		#endregion

		#endregion

		#region BoolHolder

		/// <summary>
		/// A reference type is needed here because the instance is locked on as well as read.
		/// </summary>
		private class BoolHolder
		{
			private bool m_Value;

			public bool Value
			{
				get { return m_Value; }
				set { m_Value = value; }
			}

			public BoolHolder(bool value)
			{
				m_Value = value;
			}
		}

		#endregion
	}
}
