/*
 * Describes one visual-quality setting stored as XML attributes: a combined Quality value plus
 * separate interactive and non-interactive levels. Each Quality member pairs two levels, and the
 * Description attributes give display text. Both constructors name it VisualQuality, and the field
 * initializers give interactive Medium and non-interactive High. No code ties Setting to the two
 * separate levels.
 */
using System.Xml.Serialization;
using System.ComponentModel;

namespace RallaLia.PKM.MobilizerTemplate
{
	public delegate void VisualEffectDeserializedHandler(VisualEffect visualEffect);
	public delegate void QualityDeserializedHandler(VisualEffect.Quality quality);
	public delegate void VisualSettingDeserializedHandler(VisualEffect.VisualSetting visualSetting);

	/// <summary>
	/// This class aggregates a specific Mobilizer quality setting object.
	/// </summary>
	public class VisualEffect
	{
		#region Class Members
		private const string VISUAL_EFFECT_CATEGORY_NAME = "Visual Quality";

		private string m_Name;
		private VisualEffect.Quality m_Quality;
		/// <summary>
		/// These initializers run before either constructor body, so both constructors start with
		/// these defaults.
		/// </summary>
		private VisualEffect.VisualSetting m_InteractiveSetting = VisualEffect.VisualSetting.Medium;
		private VisualEffect.VisualSetting m_NonInteractiveSetting = VisualEffect.VisualSetting.High;

		/// <summary>
		/// Underlying values run 0 to 8 in declaration order; XmlSerializer writes the member name,
		/// such as Medium_High, not the Description text.
		/// </summary>
		public enum Quality
		{
			[Description("Low - Low")]
			Low_Low,
			[Description("Low - Medium")]
			Low_Medium,
			[Description("Low - High")]
			Low_High,
			[Description("Medium - Low")]
			Medium_Low,
			[Description("Medium - Medium")]
			Medium_Medium,
			[Description("Medium - High")]
			Medium_High,
			[Description("High - Low")]
			High_Low,
			[Description("High - Medium")]
			High_Medium,
			[Description("High - High")]
			High_High
		};

		/// <summary>
		/// Underlying values are 0, 1 and 2, and the member name is what appears in the XML
		/// attribute.
		/// </summary>
		public enum VisualSetting
		{
			[Description("Low")]
			Low,
			[Description("Medium")]
			Medium,
			[Description("High")]
			High
		};
		#endregion

		#region XML Serialization Functionality
		[XmlAttribute]
		[Browsable(false)]
		public string Name
		{
			get{ return m_Name;}
			set{ m_Name = value;}
		}

		[XmlAttribute]
		public VisualEffect.Quality Setting
		{
			get{ return m_Quality;}
			set{ m_Quality = value;}
		}
		
		[XmlAttribute]
		public VisualEffect.VisualSetting InteractiveSetting
		{
			get{ return m_InteractiveSetting;}
			set{ m_InteractiveSetting = value;}
		}

		[XmlAttribute]
		public VisualEffect.VisualSetting NonInteractiveSetting
		{
			get{ return m_NonInteractiveSetting;}
			set{ m_NonInteractiveSetting = value;}
		}
		#endregion

		#region Constructor Methods
		/// <summary>
		/// Default constructor method.
		/// </summary>
		public VisualEffect()
		{	
			m_Name = "VisualQuality";
			// Low_Low is the default combined quality when none is passed.
			m_Quality = VisualEffect.Quality.Low_Low;
		}

		/// <summary>
		/// Constructor method which allows the user to specify a visual quality setting.
		/// </summary>
		public VisualEffect(VisualEffect.Quality quality)
		{
			m_Name = "VisualQuality";
			m_Quality = quality;
		}
		#endregion
	}
}
