/*
 * Converts a collection of live callouts into records that XmlSerializer can write and read, and
 * holds those records. The Callouts constructor puts each callout into a floating or an anchored
 * record, depending on whether its node has a parent. It then copies the shared display settings
 * into the CalloutXmlBase part, turns colours into ARGB ints and copies rectangular hotspots into
 * serializable hotspot records. A Metadata object stamped with the current data version goes with
 * the records. GetAllCallouts flattens both arrays into one, with anchored records first. Sizes,
 * offsets and voxels are split into separate int attributes that read and write the fields of the
 * underlying value.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml
{
	using System.Xml.Serialization;
	using System.Drawing;
	using System.Collections;
	using System;
	using RallaLia.PKM.Framework.DataTransport;
	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.PKM.Diagnostics;

	/// <summary>
	/// Root element of the callout document. The XmlInclude attributes register the derived record
	/// types with XmlSerializer, so that arrays typed as a base class, such as the Hotspot array on
	/// each record, can be written and read.
	/// </summary>
	[XmlRoot(Namespace="urn:rallalia:pkm:callouts")]
	[XmlInclude(typeof(Metadata))]
	[XmlInclude(typeof(AnchoredCallout))]
	[XmlInclude(typeof(FloatingCallout))]
	internal class Callouts
	{
		private AnchoredCallout[] m_AnchoredCallouts;
		private FloatingCallout[] m_FloatingCallouts;
		private Metadata m_Metadata;

		/// <summary>
		/// XmlSerializer needs this constructor to create the object before it sets properties.
		/// Arrays that are missing from the XML stay null, and GetAllCallouts allows for that.
		/// </summary>
		public Callouts()
		{
		}

		/// <summary>
		/// Builds both record arrays from a live collection, which must not be null. Each callout
		/// gives exactly one record, so the two arrays together hold as many records as the
		/// collection has callouts.
		/// </summary>
		public Callouts(CalloutCollection callouts)
		{
			Precondition.ArgumentNotNull(callouts, "callouts");

			// The number of each kind is not known until the loop ends, so records are gathered in
			// untyped lists and turned into typed arrays afterwards.
			ArrayList loFloatingCalloutList = new ArrayList();
			ArrayList loAnchoredCalloutList = new ArrayList();
			foreach( Callout callout in callouts )
			{
				Invariant.ObjectNotNull(callout, "callout");

				CalloutXmlBase calloutXmlRecord;
				// A callout whose node has no parent becomes a floating record with no target
				// data. Otherwise it becomes an anchored record that also carries the target part,
				// node, voxel and leader-line settings.
				if( callout.Node.Parent == null )
				{
					FloatingCallout floatingCallout = new FloatingCallout();
					loFloatingCalloutList.Add(floatingCallout);
					calloutXmlRecord = floatingCallout;
				}
				else
				{
					AnchoredCallout anchoredCallout = new AnchoredCallout();
					loAnchoredCalloutList.Add(anchoredCallout);
					// Each voxel coordinate is stored as an int. If the coordinates are
					// fractional, Convert.ToInt32 rounds half to even instead of truncating, so
					// 2.5 becomes 2 and 3.5 becomes 4.
					anchoredCallout.TargetVoxel = new XmlPoint3D( Convert.ToInt32(callout.TargetVoxel.X), Convert.ToInt32(callout.TargetVoxel.Y), Convert.ToInt32(callout.TargetVoxel.Z) );
					anchoredCallout.TargetPartID = callout.Part.ID;
					anchoredCallout.TargetNodeID = callout.Node.ID;
					anchoredCallout.IsFixed = callout.IsFixed;
					anchoredCallout.LineWidth = callout.LineWidth;
					// Colours are stored as ARGB ints so that the serializer writes a plain
					// number; Color.FromArgb turns the number back into a colour.
					anchoredCallout.LineColor = callout.LineColor.ToArgb();
					anchoredCallout.LineDashStyle = callout.LineDashStyle;

					calloutXmlRecord = anchoredCallout;
				}
				// From here on the settings are shared by both record kinds, so they are set
				// through the base-class reference.
				calloutXmlRecord.CalloutBoxCentreOffset = callout.CalloutBoxCentreOffset;
				calloutXmlRecord.CalloutBoxSize = callout.CalloutBoxSize;
				calloutXmlRecord.ID = callout.ID;
				calloutXmlRecord.Name = callout.Name;
				calloutXmlRecord.BackgroundColor = callout.BackgroundColor.ToArgb();
				calloutXmlRecord.BorderColor = callout.BorderColor.ToArgb();
				calloutXmlRecord.BorderWidth = callout.BorderWidth;
				calloutXmlRecord.TextMargin = callout.TextMargin;
				calloutXmlRecord.CalloutStyleID = callout.CalloutStyleID;
				// The box is cast to IGraphicDrawing; a box that does not implement that interface
				// makes the cast throw InvalidCastException.
				calloutXmlRecord.AbsoluteCustomLocation = ((IGraphicDrawing)callout.CalloutBox).AbsoluteCustomLocation;
				calloutXmlRecord.ImageName = callout.ImageName;
				// A null image name is stored as an empty string, so the record always has a
				// non-null name.
				if( calloutXmlRecord.ImageName == null )
				{
					calloutXmlRecord.ImageName = String.Empty;
				}
				// The GUID and the image are copied only when an image exists, so callouts without
				// one leave ImageGuid null. OriginalImage carries XmlIgnore, and SerializedImage
				// is not filled here.
				if( callout.Image != null )
				{
					calloutXmlRecord.ImageGuid = callout.ImageGuid.ToByteArray();
					calloutXmlRecord.OriginalImage = callout.Image;
				}
				calloutXmlRecord.ImageAlignment = callout.ImageAlignment;
				calloutXmlRecord.Text = callout.RtfText;
				// Every record is written with visibility false, whatever the state of the live
				// callout.
				calloutXmlRecord.Visibility = false;
				calloutXmlRecord.IsAcknowledgeable = callout.IsAcknowledgeable;
				calloutXmlRecord.AcknowledgeText = callout.AcknowledgeText;

				// Starts as an empty list, so Hotspots on a constructed record is an empty array
				// rather than null when the callout has none.
				System.Collections.Generic.List<Hotspot> hotspots = new System.Collections.Generic.List<RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Hotspot>();
				if (callout.Hotspots != null)
				{
					foreach (IHotspot hs in callout.Hotspots)
					{
						// Only rectangular hotspots are expected, because the cast inside the
						// initializer below assumes that type.
						Invariant.Check(hs.Type == HotspotType.Rectangular, "Unknown hotspot type");

						// A border colour that is not set stays null instead of becoming an ARGB
						// value, so "no border colour" can be told apart from black.
						hotspots.Add(new RectangularHotspot
						{
							ID = hs.ID.ToString(),
							Type = hs.Type,
							Rectangle = ((CalloutManagement.RectangularHotspot)hs).Rectangle,
							BorderColor = hs.BorderColor == null ? (int?)null : hs.BorderColor.Value.ToArgb(),
							Tooltip = hs.Tooltip,
							BorderLineWidth = hs.BorderLineWidth,
							BorderLineStyle = hs.BorderLineStyle,
							Rotation = hs.Rotation,
						});
					}
				}
				calloutXmlRecord.Hotspots = hotspots.ToArray();
			}
			// ArrayList.ToArray(Type) returns a plain Array, so the cast to the typed array is
			// needed.
			m_FloatingCallouts = (FloatingCallout[])loFloatingCalloutList.ToArray(typeof(FloatingCallout));
			m_AnchoredCallouts = (AnchoredCallout[])loAnchoredCalloutList.ToArray(typeof(AnchoredCallout));
			// The parameterless Metadata constructor stamps the current data version on newly
			// built documents.
			m_Metadata = new Metadata();
		}

		/// <summary>
		/// Places each array item element in the callouts namespace, the same as the root.
		/// </summary>
		[XmlArrayItem(Namespace="urn:rallalia:pkm:callouts")]
		public AnchoredCallout[] AnchoredCallouts
		{
			get {return m_AnchoredCallouts;}
			set {m_AnchoredCallouts = value;}
		}

		[XmlArrayItem(Namespace="urn:rallalia:pkm:callouts")]
		public FloatingCallout[] FloatingCallouts
		{
			get {return m_FloatingCallouts;}
			set {m_FloatingCallouts = value;}
		}

		[XmlElement(ElementName="metadata",Namespace="urn:rallalia:pkm:callouts")]
		public Metadata CalloutMetadata
		{
			get{ return m_Metadata;}
			set{ m_Metadata=value;}
		}

		/// <summary>
		/// Tolerates null arrays, for example after reading XML that has no element of one kind.
		/// With 3 anchored and 2 floating records, the result has length 5: anchored at indexes 0
		/// to 2 and floating at 3 to 4. If the anchored array is null, floating records start at
		/// index 0.
		/// </summary>
		public CalloutXmlBase[] GetAllCallouts()
		{
			int lnCount = 0;
			int lnAnchoredLength = 0;
			if( m_AnchoredCallouts != null )
			{
				lnCount += m_AnchoredCallouts.Length;
				lnAnchoredLength = m_AnchoredCallouts.Length;			
			}
			if( m_FloatingCallouts != null )
				lnCount += m_FloatingCallouts.Length;

			CalloutXmlBase[] loCallouts = new CalloutXmlBase[lnCount];
			if( m_AnchoredCallouts != null )
				m_AnchoredCallouts.CopyTo(loCallouts, 0);
			if( m_FloatingCallouts != null )
				m_FloatingCallouts.CopyTo(loCallouts, lnAnchoredLength);

			return loCallouts;
		}
	}

	/// <summary>
	/// Settings shared by floating and anchored records. Composite values live in single fields and
	/// are exposed both whole, for code, and as separate attributes, for the serializer.
	/// </summary>
	public abstract class CalloutXmlBase
	{
		private byte[] m_Image;
		private string m_ImageName;
		private string m_ID;
		private string m_Name;
		private bool m_Visibility;
		private string m_Text;
		private Size m_CalloutBoxSize;
		/// <summary>
		/// Protected so that the AnchoredCallout constructor can set it directly.
		/// </summary>
		protected Point m_CalloutBoxOffset;
		private Point m_AbsoluteCustomLocation;
		private byte[] m_ImageGuid;
		private Image m_OriginalImage;
		private ContentAlignment m_ImageAlignment;
		private int m_BackgroundColor;
		private int m_BorderColor;
		private int m_BorderWidth;
		private System.Windows.Forms.Padding m_TextMargin;
		private bool m_IsAcknowledgeable;
		private string m_AcknowledgeText;
		private string m_CalloutStyleID=String.Empty;
		private Hotspot[] m_Hotspots;

		public CalloutXmlBase()
		{
			// Starts the box at zero width and height, so that a record read without size
			// attributes has an empty size.
			m_CalloutBoxSize = Size.Empty;
		}

		/// <summary>
		/// This byte array is not filled by the Callouts constructor; it holds whatever a caller or
		/// the serializer assigns.
		/// </summary>
		[XmlAttribute(AttributeName="image")]
		public byte[] SerializedImage
		{
			get {return m_Image;}
			set {m_Image = value;}
		}
		[XmlAttribute(AttributeName="imageGuid")]
		public byte[] ImageGuid
		{
			get { return m_ImageGuid;}
			set { m_ImageGuid = value;}
		}

		[XmlAttribute(AttributeName="imageName")]
		public string ImageName
		{
			get {return m_ImageName;}
			set {m_ImageName = value;}
		}

		[XmlAttribute(AttributeName="id")]
		public string ID
		{
			get {return m_ID;}
			set {m_ID = value;}
		}

		[XmlAttribute(AttributeName="name")]
		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}

		[XmlAttribute(AttributeName="visibility")]
		public bool Visibility
		{
			get {return m_Visibility;}
			set {m_Visibility = value;}
		}

		[XmlAttribute(AttributeName="text")]
		public string Text
		{
			get {return m_Text;}
			set {m_Text = value;}
		}

		/// <summary>
		/// Writes into the width of the Size field itself. This works because the target is a field
		/// rather than a property copy: setting the width to 120 and the height to 40 gives a 120
		/// by 40 box.
		/// </summary>
		[XmlAttribute(AttributeName="calloutBoxSizeWidth")]
		public int CalloutBoxSizeWidth
		{
			get {return m_CalloutBoxSize.Width;}
			set {m_CalloutBoxSize.Width = value;}
		}

		[XmlAttribute(AttributeName="calloutBoxSizeHeight")]
		public int CalloutBoxSizeHeight
		{
			get {return m_CalloutBoxSize.Height;}
			set {m_CalloutBoxSize.Height = value;}
		}

		/// <summary>
		/// Ignored by the serializer so that the size is written only through the width and height
		/// attributes.
		/// </summary>
		[XmlIgnore]
		public Size CalloutBoxSize
		{
			get {return m_CalloutBoxSize;}
			set {m_CalloutBoxSize = value;}
		}
		[XmlIgnore]
		public Image OriginalImage
		{
			get { return m_OriginalImage; }
			set { m_OriginalImage = value; }
		}

		/// <summary>
		/// Split into X and Y attributes in the same way as the box size. The whole Point below is
		/// ignored by the serializer.
		/// </summary>
		[XmlAttribute(AttributeName="calloutBoxCentreOffsetX")]
		public int CalloutBoxCentreOffsetX
		{
			get {return m_CalloutBoxOffset.X;}
			set {m_CalloutBoxOffset.X = value;}
		}

		[XmlAttribute(AttributeName="calloutBoxCentreOffsetY")]
		public int CalloutBoxCentreOffsetY
		{
			get {return m_CalloutBoxOffset.Y;}
			set {m_CalloutBoxOffset.Y = value;}
		}

		[XmlIgnore]
		public Point CalloutBoxCentreOffset
		{
			get {return m_CalloutBoxOffset;}
			set {m_CalloutBoxOffset = value;}
		}

		[XmlAttribute(AttributeName="AbsoluteCustomLocation")]
		public Point AbsoluteCustomLocation
		{
			get {return m_AbsoluteCustomLocation;}
			set {m_AbsoluteCustomLocation = value;}
		}

		[XmlAttribute(AttributeName="BackgroundColor")]
		public int BackgroundColor
		{
			get {return m_BackgroundColor;}
			set {m_BackgroundColor = value;}
		}

		[XmlAttribute(AttributeName="BorderColor")]
		public int BorderColor
		{
			get {return m_BorderColor;}
			set {m_BorderColor = value;}
		}

		[XmlAttribute(AttributeName="BorderWidth")]
		public int BorderWidth
		{
			get {return m_BorderWidth;}
			set {m_BorderWidth = value;}
		}

		[XmlAttribute(AttributeName="TextMargin")]
		public System.Windows.Forms.Padding TextMargin
		{
			get {return m_TextMargin;}
			set {m_TextMargin = value;}
		}

		[XmlAttribute(AttributeName="isAcknowledgeable")]
		public bool IsAcknowledgeable
		{
			get { return m_IsAcknowledgeable; }
			set { m_IsAcknowledgeable = value; }
		}
		[XmlAttribute(AttributeName="AcknowledgeText")]
		public string AcknowledgeText
		{
			get { return m_AcknowledgeText; }
			set { m_AcknowledgeText = value; }
		}
		[XmlAttribute(AttributeName="CalloutStyleID")]
		public string CalloutStyleID
		{
			get { return m_CalloutStyleID; }
			set { m_CalloutStyleID = value; }
		}
		[XmlAttribute(AttributeName="CalloutImageAlignment")]
		public ContentAlignment ImageAlignment
		{
			get{ return m_ImageAlignment; }
			set{ m_ImageAlignment = value; }
		}

		[XmlArrayItem(Namespace="urn:rallalia:pkm:callouts")]
		public Hotspot[] Hotspots
		{
			get { return m_Hotspots; }
			set { m_Hotspots = value; }
		}
	}

	/// <summary>
	/// Record for a callout tied to a point on a part: it adds the target node, the voxel and the
	/// style of the leader line.
	/// </summary>
	internal class AnchoredCallout : CalloutXmlBase
	{
		private string m_TargetPartID;
		private string m_TargetNodeID;
		private XmlPoint3D m_TargetVoxel;
		private bool m_IsFixed;
		private int m_LineWidth;
		private int m_LineColor;
		/// <summary>
		/// Defaults to NULL when the XML gives no dash style.
		/// </summary>
		private OutlineDashStyle m_LineDashStyle = OutlineDashStyle.NULL;

		public AnchoredCallout() 
		{
			// Sets the shared offset field to (0,0) for anchored records.
			m_CalloutBoxOffset = Point.Empty;
		}

		[XmlAttribute(AttributeName="partId")]
		public string TargetPartID
		{
			get {return m_TargetPartID;}
			set {m_TargetPartID = value;}
		}

		[XmlAttribute(AttributeName="targetNodeId")]
		public string TargetNodeID
		{
			get {return m_TargetNodeID;}
			set {m_TargetNodeID = value;}
		}

		/// <summary>
		/// The target voxel is written as three int attributes, and the whole value below is
		/// ignored by the serializer.
		/// </summary>
		[XmlAttribute(AttributeName="targetVoxelX")]
		public int TargetVoxelX
		{
			get {return m_TargetVoxel.X;}
			set {m_TargetVoxel.X = value;}
		}

		[XmlAttribute(AttributeName="targetVoxelY")]
		public int TargetVoxelY
		{
			get {return m_TargetVoxel.Y;}
			set {m_TargetVoxel.Y = value;}
		}

		[XmlAttribute(AttributeName="targetVoxelZ")]
		public int TargetVoxelZ
		{
			get {return m_TargetVoxel.Z;}
			set {m_TargetVoxel.Z = value;}
		}

		[XmlIgnore]
		public XmlPoint3D TargetVoxel
		{
			get {return m_TargetVoxel;}
			set {m_TargetVoxel = value;}
		}
		[XmlAttribute(AttributeName="IsFixed")]
		public bool IsFixed
		{
			get { return m_IsFixed; }
			set { m_IsFixed = value; }
		}
		[XmlAttribute(AttributeName="LineWidth")]
		public int LineWidth
		{
			get { return m_LineWidth; }
			set { m_LineWidth = value; }
		}
		[XmlAttribute(AttributeName="LineColor")]
		public int LineColor
		{
			get { return m_LineColor; }
			set { m_LineColor = value; }
		}
		[XmlAttribute(AttributeName="LineDashStyle")]
		public OutlineDashStyle LineDashStyle
		{
			get { return m_LineDashStyle; }
			set { m_LineDashStyle = value; }
		}
	}

	/// <summary>
	/// Adds no members; the element type alone marks a callout as floating.
	/// </summary>
	public class FloatingCallout : CalloutXmlBase
	{
	}

	/// <summary>
	/// Records which data version a callout document was written with.
	/// </summary>
	public class Metadata
	{
		string m_Version = string.Empty;
		public Metadata()
		{
			// default to the latest version number when creating
			m_Version = ThreeKOKnowledgeObject.CurrentDataVersion;
		}

		/// <summary>
		/// Takes an explicit version, which must be non-null and non-empty.
		/// </summary>
		public Metadata(string version)
		{
			Precondition.Check(version != null && version.Length > 0, "CalloutXml.Metadata: version is invalid.");
			m_Version = version;
		}

		/// <summary>
		/// The lower-case property name becomes the attribute name "version".
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public string version
		{
			get { return m_Version; }
			set { m_Version = value; }
		}
	}

	/// <summary>
	/// Base for serialized hotspots. The concrete shape is given by the derived type, which
	/// XmlInclude on the root must list for arrays of this type.
	/// </summary>
	public abstract class Hotspot
	{
		/// <summary>
		/// Nullable so that "no border colour" is kept apart from any ARGB value, zero included.
		/// </summary>
		private System.Nullable<int> m_BorderColor;
		private int m_BorderLineWidth;
		private string m_ID;
		private HotspotType m_Type;
		private string m_Tooltip;
		/// <summary>
		/// Defaults to NULL when the XML gives no line style.
		/// </summary>
		private OutlineDashStyle m_BorderLineStyle = OutlineDashStyle.NULL;
		private double m_Rotation;

		[XmlAttribute(AttributeName = "id")]
		public string ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		[XmlAttribute(AttributeName = "type")]
		public HotspotType Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		[XmlAttribute(AttributeName = "borderColor")]
		public Nullable<int> BorderColor
		{
			get { return m_BorderColor; }
			set { m_BorderColor = value; }
		}

		[XmlAttribute(AttributeName = "tooltip")]
		public string Tooltip
		{
			get { return m_Tooltip; }
			set { m_Tooltip = value; }
		}


		[XmlAttribute(AttributeName = "borderLineWidth")]
		public int BorderLineWidth
		{
			get { return m_BorderLineWidth; }
			set { m_BorderLineWidth = value; }
		}
		
		[XmlAttribute(AttributeName = "borderLineStyle")]
		public OutlineDashStyle BorderLineStyle
		{
			get { return m_BorderLineStyle; }
			set { m_BorderLineStyle = value; }
		}

		[XmlAttribute(AttributeName = "rotation")]
		public double Rotation
		{
			get { return m_Rotation; }
			set { m_Rotation = value; }
		}

	}

	/// <summary>
	/// The only hotspot shape that the Callouts constructor produces.
	/// </summary>
	public class RectangularHotspot : Hotspot
	{
		private Rectangle m_Rectangle;

		[XmlAttribute(AttributeName = "rectangle")]
		public Rectangle Rectangle
		{
			get { return m_Rectangle; }
			set { m_Rectangle = value; }
		}
	}
}
