/*
 * Holds the minimum and maximum zoom levels as XML attributes, defaulting to 10 and 1000 under the
 * name Zooms. The setters pass each value to Invariant.Check. No code keeps the minimum at or
 * below the maximum.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.MobilizerTemplate
{
	public delegate void ZoomSettingsDeserializedHandler(ZoomSettings zoomSettings);
	
	/// <summary>
	/// This class aggregates zoom-specific data.
	/// </summary>
	public class ZoomSettings
	{
		private string m_Name;
		private int m_MinZoom;
		private int m_MaxZoom;

		private static readonly int DefaultMinZoom = 10;
		private static readonly int DefaultMaxZoom = 1000;
		
		#region XML Serialization Functionality
		[XmlAttribute]
		[Browsable(false)]
		public string Name
		{
			get{ return m_Name;}
			set{ m_Name = value;}
		}

		[XmlAttribute]
		public int MinimumZoom
		{
			set
			{
				// The upper test always holds for an int, so in effect only 0 or less fails, e.g.
				// 0 fails and 1 passes.
				Invariant.Check(value >= 1 && value <= int.MaxValue, "Minimum zoom is out of range.");
				m_MinZoom = value;
			}
			get{ return m_MinZoom;}
		}
		
		[XmlAttribute]
        public int MaximumZoom
		{
			set 
			{
				Invariant.Check(value >= 1 && value <= int.MaxValue, "Maximum zoom is out of range.");
				m_MaxZoom = value;
			}
			get{ return m_MaxZoom;}
		}
		#endregion

		#region Constructor Methods
		/// <summary>
		/// Default constructor method.
		/// </summary>
		public ZoomSettings()
		{	
			// Fields are assigned directly, so the defaults bypass the setter checks.
			m_Name = "Zooms";
			m_MinZoom = DefaultMinZoom;
			m_MaxZoom = DefaultMaxZoom;
		}
		#endregion
	}
}
