using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.UserInterface.Controls.RichTextEditing;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles
{
  /// <summary>
  /// Utility class that represents the attributes of a callout stored together as a unit.
  /// </summary>
  [Serializable()]
  [XmlRoot("CalloutStyle")]
  public class CalloutStyle : IXmlSerializable, System.ICloneable
  {
    /// <summary>
    /// Factory setting ID
    /// </summary>
    public static readonly string FactorySettingID = "FACTORY_DEFAULT";

    /// <summary>
    /// Factory setting name
    /// </summary>
    public static readonly string FactorySettingName = "Producer Built-in Style";
    #region Private Member Variables

    private static readonly string CopiedStyleText = " (Copy)";
    /// <summary>
    /// The same default is used for new styles and for the factory style.
    /// </summary>
    private static readonly HorizontalAlignment DefaultTextAlignment = HorizontalAlignment.Left;

    private string m_ID;
    private string m_DisplayName;
    private Color m_FillColor;
    private Color m_BorderColor;
    /// <summary>
    /// Minus one means no connector line. WriteXml leaves out the ConnectorLine element for this
    /// value, and ReadXml keeps it when that element is absent.
    /// </summary>
    private int m_BorderWidth = -1;
    private Padding m_TextMargin = Padding.Empty;
    /// <summary>
    /// A style starts with the rich text box's default font until one is set or read.
    /// </summary>
    private Font m_DefaultFont = TransparentRichTextBox.DefaultTextFont;
    private Color m_TextColor = Color.Black;
    private Size m_DefaultSize;

    private string m_DefaultText = string.Empty;
    private string m_ImageName = string.Empty;
    private Image m_Image;
    private Guid m_ImageGuid = Guid.Empty;
    private ContentAlignment m_ImageAlignment = ContentAlignment.MiddleCenter;
    private HorizontalAlignment m_TextAlignment = DefaultTextAlignment;

    private bool m_IsFixed;
    private bool m_IsAcknowledgeable;

    private Color m_LineColor;
    /// <summary>
    /// Minus one marks a style without a connector. SetStyleFromCallout sets it back to minus one
    /// when the source callout has no connector.
    /// </summary>
    private int m_LineWidth = -1;
    private OutlineDashStyle m_LineDashStyle;

    /// <summary>
    /// New styles start with the callout's default acknowledge text.
    /// </summary>
    private string m_AcknowledgeText = Callout.DefaultAcknowledgeText;

    #endregion Private Member Variable

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public CalloutStyle()
    {
      // Each new style gets a unique GUID-based ID.
      m_ID = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public CalloutStyle(string id)
    {
      // The ID is stored as given. The ID getter demands that it is not null.
      m_ID = id;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public CalloutStyle(ICallout callout, string name, bool useText)
    {
      Precondition.ArgumentNotNull(callout, "callout");
      // Styles built from a callout always get a new ID, so they never take over the identity of
      // another style.
      m_ID = Guid.NewGuid().ToString();
      m_DisplayName = name;
      SetStyleFromCallout(callout, useText);
    }

    /// <summary>
    /// Construct a new <see cref="CalloutStyle"/> using the system es factory setting for callouts.
    /// </summary>
    /// <returns></returns>
    public static CalloutStyle MakeFactoryDefaultStyle()
    {
      // The factory style always has the fixed ID FACTORY_DEFAULT, so it can be recognised by ID.
      // Its fields are set directly through the object initializer.
      return  new CalloutStyle(FactorySettingID)
             {
               Name = FactorySettingName,
               m_BorderColor = Callout.DefaultBorderColor, 
               m_BorderWidth = Callout.DefaultBorderThickness,
               m_FillColor = Callout.DefaultFillColor, 
               TextAlignment = DefaultTextAlignment,
               m_LineColor = CalloutConnector.DefaultLineColor, 
               m_LineWidth = CalloutConnector.DefaultLineWidth, 
               m_LineDashStyle = CalloutConnector.DefaultLineDashStyle, 
               m_IsFixed = Callout.DefaultIsFixed, 
               m_IsAcknowledgeable = Callout.DefaultIsAcknowledgeable, 
               m_AcknowledgeText = Callout.DefaultAcknowledgeText
             };
    }
    #endregion Constructor

    #region ICloneable member
    /// <summary>
    /// Overriden to provide clone method
    /// </summary>
    public  object Clone()
    {
      CalloutStyle newObj = new CalloutStyle();
      // The copy gets its own new ID from the parameterless constructor and a name with a suffix,
      // so a style named "Blue" is copied as "Blue (Copy)".
      newObj.Name			= m_DisplayName + CopiedStyleText;
      newObj.AcknowledgeText = m_AcknowledgeText;
      newObj.BorderColor			= m_BorderColor;
      newObj.BorderWidth			= m_BorderWidth;
      newObj.TextMargin				= m_TextMargin;
      newObj.DefaultSize			= m_DefaultSize;
      newObj.DefaultText			= m_DefaultText;
      newObj.TextColor				= m_TextColor;
      newObj.FillColor				= m_FillColor;
      newObj.TextAlignment        = m_TextAlignment;
      newObj.m_DefaultFont = m_DefaultFont;
      newObj.ImageName = m_ImageName;
      newObj.ImageAlignment = m_ImageAlignment;
      if (m_Image != null)
      {
        // The bitmap is cloned so that the copy owns its own image, and disposing one style's
        // image leaves the other intact.
        newObj.Image = (Image)m_Image.Clone();
      }
      // The copy always gets a fresh image GUID, even when there is no image, so the copy never
      // shares image identity with the source style.
      newObj.ImageGuid = Guid.NewGuid();
      newObj.IsAcknowledgeable = m_IsAcknowledgeable;
      newObj.IsFixed = m_IsFixed;
      newObj.LineColor = m_LineColor;
      newObj.LineWidth = m_LineWidth;
      newObj.LineDashStyle = m_LineDashStyle;
      return  newObj;
    }
    #endregion ICloneable member

    #region Public Methods

    /// <summary>
    /// Copies the state from the given Callout.
    /// </summary>
    /// <param name="callout"><see cref="ICallout"/> attributes are copied from.</param>
    /// <param name="useText">specifies whether to take over the callout text or not.</param>
    public void SetStyleFromCallout(ICallout callout, bool useText)
    {
      Precondition.ArgumentNotNull(callout, "callout");

      ICalloutBox box = callout.CalloutBox;
      Invariant.ObjectNotNull(box, "calloutBox");

      const CalloutMode originalMode = CalloutMode.FontEdit;
      // The box is put into font-edit mode before its selection font is read below.
      box.CurrentMode = originalMode;
      /*
       * Update callout box related properties.
       */
      m_BorderColor = callout.BorderColor;
      m_BorderWidth = callout.BorderWidth;
      m_TextMargin  = callout.TextMargin;
      m_DefaultFont = box.SelectionFont;
      m_FillColor = callout.BackgroundColor;
      m_TextAlignment = RichTextParser.ParseTextAlignment(callout.RtfText, callout.Text);
      // The font is taken from the callout's RTF text, falling back on its plain text.
      m_DefaultFont = RichTextParser.ParseFontTable(callout.RtfText, callout.Text);
      m_TextColor = RichTextParser.ParseColorTable(callout.RtfText, callout.Text);
      /*    
       * Update callout image related properties.
       */
      if (useText && !string.IsNullOrEmpty(callout.Text))
      {
        m_DefaultText = callout.Text;
      }
      // Image data is taken only when the callout has both an image and an image name. Otherwise
      // all image fields are cleared, so no image from an earlier source stays behind.
      if (((IHasImage)callout).Image != null && !string.IsNullOrEmpty(callout.ImageName))
      {
        m_ImageName = callout.ImageName;
        // The image is cloned so that this style does not depend on the callout's bitmap staying
        // alive.
        m_Image = (Image)((IHasImage)callout).Image.Clone();
        m_ImageAlignment = callout.ImageAlignment;
        m_ImageGuid = callout.ImageGuid;
      }
      else
      {
        m_ImageName = string.Empty;
        m_ImageGuid = Guid.Empty;
        m_Image = null;
      }
      /*
       * Update callout connector related properties.
       */
      if (callout.Connector != null)
      {
        m_LineColor = callout.Connector.OutlineColor;
        m_LineWidth = callout.Connector.OutlineWidth;
        m_LineDashStyle = callout.LineDashStyle;
      }
      else
      {
        // Only the width is reset. Line colour and dash style keep their previous values, but they
        // are not written out while the width is minus one.
        m_LineWidth = -1;
      }
      /*
       * Update remaining callout related properties.
       */
      m_IsAcknowledgeable = callout.IsAcknowledgeable;
      m_IsFixed = callout.IsFixed;
      m_AcknowledgeText = callout.AcknowledgeText;
    }
    
    /// <summary>
    /// Style ID
    /// </summary>
    [XmlElement("ID")]
    public string ID
    {
      get
      {
        // Reading the ID requires one to be set. A style created with a null ID fails here.
        Precondition.ObjectNotNull(m_ID, StyleID_Key);
        return m_ID;
      }
    }
    /// <summary>
    /// Style ID
    /// </summary>
    internal const string StyleID_Key = "ID";

    /// <summary>
    /// Style Name
    /// </summary>
    [XmlElement("Name")]
    public string Name
    {
      get
      {
        // Reading the name requires one to be set. A style made with only an ID, and never named,
        // fails here.
        Precondition.ObjectNotNull(m_DisplayName, "m_DisplayName");
        return m_DisplayName;
      }
      set
      {
        Precondition.ArgumentNotNull(value, DisplayName_Key);
        // A name must be non-empty as well as non-null.
        Precondition.ArgumentNotEmpty(value, DisplayName_Key);
        m_DisplayName = value;
      }
    }

    /// <summary>
    /// Display Name
    /// </summary>
    internal const string DisplayName_Key = "Name";

    /// <summary>
    /// Fill color of Callout
    /// </summary>
    [XmlElement("FillColor")]
    public Color FillColor
    {
      get
      {
        return m_FillColor;
      }
      set
      {
        Precondition.ArgumentNotNull(value, FillColor_Key);
        m_FillColor = value;
      }
    }

    /// <summary>
    /// Fill Color
    /// </summary>
    internal const string FillColor_Key = "FillColor";

    /// <summary>
    /// Border Color of Callout
    /// </summary>
    [XmlElement("BorderColor")]
    public Color BorderColor
    {
      get 
      { 
        return m_BorderColor; 
      }
      set
      {
        Precondition.ArgumentNotNull(value, BorderColor_Key);
        m_BorderColor = value;
      }
    }

    /// <summary>
    /// Border Color
    /// </summary>
    internal const string BorderColor_Key = "BorderColor";

    /// <summary>
    /// Border width of Callout
    /// </summary>
    [XmlElement("BorderWidth")]
    public int BorderWidth
    {
      get 
      { 
        return m_BorderWidth; 
      }
      set
      {
        Precondition.ArgumentNotNull(value, BorderWidth_Key);
        m_BorderWidth = value;
      }
    }

    /// <summary>
    /// Border Width
    /// </summary>
    internal const string BorderWidth_Key = "BorderWidth";
    
    /// <summary>
    /// Margin around Text
    /// </summary>
    [XmlElement("TextMargin")]
    public Padding TextMargin
    {
      get
      {
        return m_TextMargin;
      }
      set
      {
        Precondition.ArgumentNotNull(value, TextMargin_Key);
        m_TextMargin = value;
      }
    }

    /// <summary>
    /// Margin around text
    /// </summary>
    internal const string TextMargin_Key = "TextMargin";

    /// <summary>
    /// Default font of text
    /// </summary>
    [XmlElement("DefaultFont")]
    public Font DefaultFont
    {
      get 
      { 
        return m_DefaultFont; 
      }
      set
      {
        Precondition.ArgumentNotNull(value, DefaultFont_Key);
        m_DefaultFont = value;
      }
    }

    /// <summary>
    /// Name to use for Default Font
    /// </summary>
    internal const string DefaultFont_Key = "DefaultFont";
    
    /// <summary>
    /// Color of Text
    /// </summary>
    [XmlElement("TextColor")]
    public Color TextColor
    {
      get
      {
        return m_TextColor;
      }
      set
      {
        Precondition.ArgumentNotNull(value, TextColor_Key);
        m_TextColor = value;
      }
    }
    /// <summary>
    /// Name to use for Text Color
    /// </summary>
    internal const string TextColor_Key = "TextColor";

    /// <summary>
    /// Default text of Callout
    /// </summary>
    [XmlElement("DefaultText")]
    public string DefaultText
    {
      get 
      { 
        return m_DefaultText; 
      }
      set
      {
        Precondition.ArgumentNotNull(value, DefaultText_Key);
        m_DefaultText = value;
      }
    }

    /// <summary>
    /// Name to use for Default Text
    /// </summary>
    internal const string DefaultText_Key = "DefaultText";
    
    /// <summary>
    /// Default size of Callout
    /// </summary>
    [XmlElement("DefaultSize")]
    public Size DefaultSize
    {
      get
      {
        return m_DefaultSize;
      }
      set
      {
        Precondition.ArgumentNotNull(value, DefaultSize_Key);
        m_DefaultSize = value;
      }
    }

    /// <summary>
    /// Name to use for Default Size
    /// </summary>
    internal const string DefaultSize_Key = "DefaultSize";
    
    /// <summary>
    /// Name of image
    /// </summary>
    [XmlElement("ImageName")]
    public string ImageName
    {
      get
      {
        return m_ImageName;
      }
      set
      {
        Precondition.ArgumentNotNull(value, ImageName_Key);
        m_ImageName = value;
      }
    }
    /// <summary>
    /// Name to use for ImageName
    /// </summary>
    internal const string ImageName_Key = "ImageName";

    /// <summary>
    /// Image
    /// </summary>
    [XmlElement("Image")]
    public Image Image
    {
      get 
      { 
        return m_Image; 
      }
      set
      {
        Precondition.ArgumentNotNull(value, Image_Key);
        m_Image = value;
      }
    }

    /// <summary>
    /// Name to use for Image
    /// </summary>
    internal const string Image_Key = "Image";
    
    /// <summary>
    /// ImageGuid of the Callout
    /// </summary>
    [XmlElement("ImageGuid")]
    public System.Guid ImageGuid
    {
      get 
      { 
        return m_ImageGuid; 
      }
      set
      {
        Precondition.ArgumentNotNull(value, ImageGuid_Key);
        m_ImageGuid = value;
      }
    }

    /// <summary>
    /// Name to use for Image Guid
    /// </summary>
    internal const string ImageGuid_Key = "ImageGuid";

    /// <summary>
    /// Color of Connector Line
    /// </summary>
    [XmlElement("LineColor")]
    public Color LineColor
    {
      get
      {
        return m_LineColor;
      }
      set
      {
        Precondition.ArgumentNotNull(value, LineColor_Key);
        m_LineColor = value;
      }
    }

    /// <summary>
    /// LineColor
    /// </summary>
    internal const string LineColor_Key = "LineColor";

    /// <summary>
    /// Alignment of assigned Image
    /// </summary>
    [XmlElement("ImageAlignment")]
    public ContentAlignment ImageAlignment
    {
      get 
      { 
        return m_ImageAlignment; 
      }
      set
      {
       m_ImageAlignment = value;
      }
    }
    /// <summary>
    /// Name to use for ImageAlignment
    /// </summary>
    internal const string ImageAlignment_Key = "ImageAlignment";
    
    /// <summary>
    /// Text alignment
    /// </summary>
    [XmlElement("TextAlignment")]
    public HorizontalAlignment TextAlignment
    {
      get
      {
        return m_TextAlignment;
      }
      set
      {
        m_TextAlignment = value;
      }
    }
    /// <summary>
    /// Name to use for TextAlignment
    /// </summary>
    internal const string TextAlignment_Key = "TextAlignment";

    /// <summary>
    /// Width of Connector Line
    /// </summary>
    [XmlElement("LineWidth")]
    public int LineWidth
    {
      get 
      { 
        return m_LineWidth; 
      }
      set
      {
        Precondition.ArgumentNotNull(value, LineWidth_Key);
        m_LineWidth = value;
      }
    }

    /// <summary>
    /// Name for LineWidth
    /// </summary>
    internal const string LineWidth_Key = "LineWidth";

    /// <summary>
    /// Style of Connector Line
    /// </summary>
    [XmlElement("LineStyle")]
    public OutlineDashStyle LineDashStyle
    {
      get
      {
        return m_LineDashStyle;
      }
      set
      {
        Precondition.ArgumentNotNull(value, "LineDashStyle");
        m_LineDashStyle = value;
      }
    }
    /// <summary>
    /// Name to use for LineStyle
    /// </summary>
    internal const string LineStyle_Key = "LineStyle";
    
    /// <summary>
    /// Name to use for IsFixed
    /// </summary>
    internal const string IsFixed_Key = "IsFixed";

    /// <summary>
    /// Callout is fixed of floating
    /// </summary>
    [XmlElement("IsFixed")]
    public bool IsFixed
    {
      get
      {
        return m_IsFixed;
      }
      set
      {
        Precondition.ArgumentNotNull(value, IsFixed_Key);
        m_IsFixed = value;
      }
    }

    /// <summary>
    /// Name to use for IsAcknowledgeable
    /// </summary>
    internal const string IsAcknowledgeable_Key = "IsAcknowledgeable";

    /// <summary>
    /// Callout can be acknowledged
    /// </summary>
    [XmlElement("IsAcknowledgeable")]
    public bool IsAcknowledgeable
    {
      get
      {
        return m_IsAcknowledgeable;
      }
      set
      {
        Precondition.ArgumentNotNull(value, IsAcknowledgeable_Key);
        m_IsAcknowledgeable = value;
      }
    }

    /// <summary>
    /// Name to use for AcknowledgeText
    /// </summary>
    internal const string AcknowledgeText_Key = "AcknowledgeText";

    /// <summary>
    /// Text displayed to acknowledge Callout
    /// </summary>
    [XmlElement("AcknowledgeText")]
    public string AcknowledgeText
    {
      get 
      { 
        return m_AcknowledgeText; 
      }
      set
      {
        Precondition.ArgumentNotNull(value, AcknowledgeText_Key);
        m_AcknowledgeText = value;
      }
    }

    /// <summary>
    /// Name to use for ConnectorLine
    /// </summary>
    internal const string ConnectorLine_Key = "ConnectorLine";
    
    /// <summary>
    /// Name to use in serialization for the CalloutBox
    /// </summary>
    internal const string CalloutBox_Key = "CalloutBox";
    
    /// <summary>
    /// Name to use for Font
    /// </summary>
    internal const string Font_Key = "Font";

    /// <summary>
    /// Name to use for Font Family
    /// </summary>
    internal const string FontFamily_Key = "Family";

    /// <summary>
    /// Name to use for Font Size
    /// </summary>
    internal const string FontSize_Key = "Size";

    /// <summary>
    /// Name to use for Font Style
    /// </summary>
    internal const string FontStyle_Key = "Style";

    /// <summary>
    /// Bold Style
    /// </summary>
    internal const string FontStyle_Bold = "Bold";

    /// <summary>
    /// Italic Style
    /// </summary>
    internal const string FontStyle_Italic = "Italic";

    /// <summary>
    /// Strikeout Style
    /// </summary>
    internal const string FontStyle_Strikeout = "Strikeout";

    /// <summary>
    /// Underline Style
    /// </summary>
    internal const string FontStyle_Underline = "Underline";


    /// <summary>
    /// Dash Style
    /// </summary>
    internal const string LineStyle_Dash = "Dash";

    /// <summary>
    /// Dash Dot Style
    /// </summary>
    internal const string LineStyle_DashDot = "DashDot";

    /// <summary>
    /// Dot Style
    /// </summary>
    internal const string LineStyle_Dot = "Dot";

    /// <summary>
    /// Long Dash Style
    /// </summary>
    internal const string LineStyle_LongDash = "LongDash";

    /// <summary>
    /// None Style
    /// </summary>
    internal const string LineStyle_None = "None";

    /// <summary>
    /// Solid Style
    /// </summary>
    internal const string LineStyle_Solid = "Solid";

    #endregion

    #region Private Helper Methods

    /// <summary>
    /// Convert Padding structure to string format
    /// </summary>
    /// <param name="textMargin">text margin</param>
    /// <returns>string</returns>
    private string CreateTextMarginString(Padding textMargin)
    {
      // The margin is written as Left,Top,Right,Bottom; for example, Padding(4, 2, 4, 2) becomes
      // "4,2,4,2".
      return string.Join(Comma, new string[] { textMargin.Left.ToString(),
        textMargin.Top.ToString(),
        textMargin.Right.ToString(),
        textMargin.Bottom.ToString()
      });
    }

    private const string Comma = ",";

    /// <summary>
    /// Parse Text Margin from the Xml file
    /// </summary>
    /// <param name="textMarginString">text margin string that read from the file</param>
    /// <returns>Padding</returns>
    private Padding ParseTextMargin(string textMarginString)
    {
      Padding textMargin = Padding.Empty;
      try
      {
        // The string needs at least four parts in the order Left,Top,Right,Bottom. Extra parts are
        // ignored.
        string[] textMarginArray = textMarginString.Split(Comma.ToCharArray());
        textMargin.Left = int.Parse(textMarginArray[0]);
        textMargin.Top = int.Parse(textMarginArray[1]);
        textMargin.Right = int.Parse(textMarginArray[2]);
        textMargin.Bottom = int.Parse(textMarginArray[3]);
      }
      catch (Exception)
      {
        // Any missing or non-numeric part throws the whole margin away; for example, "4,2" gives
        // Padding.Empty.
        return Padding.Empty;
      }
      return textMargin;
    }

    /// <summary>
    /// Parse the OutlineDashStyle from string
    /// </summary>
    /// <param name="lineStyleString">line style string</param>
    /// <returns>OutlineDashStyle</returns>
    private OutlineDashStyle ParseLineStyle(string lineStyleString)
    {
      switch (lineStyleString)
      {
        case LineStyle_Dash:
          return OutlineDashStyle.Dash;

        case LineStyle_DashDot:
          return OutlineDashStyle.DashDot;

        case LineStyle_Dot:
          return OutlineDashStyle.Dot;

        case LineStyle_LongDash:
          return OutlineDashStyle.LongDash;

        case LineStyle_None:
          return OutlineDashStyle.None;

        case LineStyle_Solid:
          return OutlineDashStyle.Solid;

        // Any unrecognised name falls back to None.
        default:
          return OutlineDashStyle.None;
      }
    }

    /// <summary>
    /// Parse the FontStyle from string
    /// </summary>
    /// <param name="fontStyleString">font style string</param>
    /// <returns>FontStyle</returns>
    private FontStyle ParseFontStyle(string fontStyleString)
    {
      // The input is the text of FontStyle.ToString, such as "Bold, Underline". "Regular" matches
      // none of the checks and stays Regular.
      FontStyle fontStyle = FontStyle.Regular;
      if (fontStyleString.Contains(FontStyle_Bold))
      {
        fontStyle = FontStyle.Bold;
      }
      if (fontStyleString.Contains(FontStyle_Italic))
      {
        fontStyle = fontStyle | FontStyle.Italic;
      }
      if (fontStyleString.Contains(FontStyle_Strikeout))
      {
        fontStyle = fontStyle | FontStyle.Strikeout;
      }
      if (fontStyleString.Contains(FontStyle_Underline))
      {
        fontStyle = fontStyle | FontStyle.Underline;
      }
      return fontStyle;
    }

    #endregion

    #region IXmlSerializable Members

    /// <summary>
    /// The schema if any associated with this object - not used at this time
    /// </summary>
    /// <returns>null</returns>
    public System.Xml.Schema.XmlSchema GetSchema()
    {
      // No schema is provided. Reading and writing follow the element and attribute names defined
      // in this class.
      return null;
    }

    /// <summary>
    /// Populate this object from serialized xml
    /// </summary>
    /// <param name="reader"><see cref="XmlReader"/> that has read of the serialized xml</param>
    public void ReadXml(XmlReader reader)
    {
      /*
       * Load the XML document.
       */
      XmlDocument doc = new XmlDocument();
      // Setting the resolver to null stops the document from fetching external DTDs or entities
      // while loading.
      doc.XmlResolver = null;
      // The ReadOuterXml() method ensures we do not read past the end
      // of our element and does not throw the XML out of whack.
      doc.LoadXml(reader.ReadOuterXml());
      // We extract our XML data from the document.
      XmlNode calloutStyleNode = doc.FirstChild; // This is the root node
      // ID and Name are attributes on the root element. If either attribute is missing,
      // GetNamedItem returns null and this line throws.
      m_ID = calloutStyleNode.Attributes.GetNamedItem(CalloutStyle.StyleID_Key).InnerText;
      m_DisplayName = calloutStyleNode.Attributes.GetNamedItem(CalloutStyle.DisplayName_Key).InnerText;
      // Child elements are matched by name, so their order does not matter. Unknown elements are
      // ignored, and any element that is absent leaves its fields at their current values.
      foreach (XmlNode node in calloutStyleNode.ChildNodes)
      {
        switch (node.Name)
        {
          /*
           * Get the call out box properties.
           */
          case CalloutBox_Key:
            m_FillColor = ColorTranslator.FromHtml(node.Attributes.GetNamedItem(CalloutStyle.FillColor_Key).InnerText);
            m_BorderColor = ColorTranslator.FromHtml(node.Attributes.GetNamedItem(CalloutStyle.BorderColor_Key).InnerText);
            m_BorderWidth = Convert.ToInt32(node.Attributes.GetNamedItem(CalloutStyle.BorderWidth_Key).InnerText);
            m_TextMargin = ParseTextMargin(node.Attributes.GetNamedItem(CalloutStyle.TextMargin_Key).InnerText);
            m_DefaultText = node.Attributes.GetNamedItem(CalloutStyle.DefaultText_Key).InnerText;
            // bool.ToString writes "True" or "False". Lower-casing the text lets both that form
            // and "true" or "false" be read.
            m_IsFixed = Convert.ToBoolean(node.Attributes.GetNamedItem(CalloutStyle.IsFixed_Key).InnerText.ToLower());
            m_TextAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), node.Attributes.GetNamedItem(CalloutStyle.TextAlignment_Key).InnerText);
            break;

          /*
           * Get the call out image.
           */
          case Image_Key:
            m_ImageName = node.Attributes.GetNamedItem(ImageName_Key).InnerText;
            m_ImageAlignment = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), node.Attributes.GetNamedItem(ImageAlignment_Key).InnerText);
            string imageGuidString = node.Attributes.GetNamedItem(ImageGuid_Key).InnerText;
            // An empty GUID attribute gets a fresh GUID instead of Guid.Empty.
            m_ImageGuid = string.IsNullOrEmpty(imageGuidString) ? Guid.NewGuid() : new Guid(imageGuidString);
            string imageBase64String = node.InnerText;
            // The element text is the base64 PNG that WriteXml produces.
            byte[] bytes = Convert.FromBase64String(imageBase64String);
            // The stream is not disposed, because GDI+ may read from it for as long as the Image
            // created from it lives.
            MemoryStream info = new MemoryStream(bytes, 0, bytes.Length);
            m_Image = Image.FromStream(info);
            break;

          /*
           * Get the call out font.
           */
          case Font_Key:
            string fontFamily = node.Attributes.GetNamedItem(FontFamily_Key).InnerText;
            float fontSize = Convert.ToSingle(node.Attributes.GetNamedItem(FontSize_Key).InnerText);
            string fontStyle = node.Attributes.GetNamedItem(FontStyle_Key).InnerText;
            // The style string is matched by substring, so "Bold, Italic" gives a bold italic
            // font.
            m_DefaultFont = new Font(fontFamily, fontSize, ParseFontStyle(fontStyle));
            m_TextColor = ColorTranslator.FromHtml(node.Attributes.GetNamedItem(TextColor_Key).InnerText);
            break;

          /*
           * Get the call out acknowledgeable properties.
           */
          case IsAcknowledgeable_Key:
            // The value is lower-cased for the same reason as IsFixed above.
            m_IsAcknowledgeable = Convert.ToBoolean(node.InnerText.ToLower());
            break;


          case AcknowledgeText_Key:
            m_AcknowledgeText = node.InnerText;
            break;

          /*
           * Get the call out connector properties.
           */
          case ConnectorLine_Key:
            m_LineColor = ColorTranslator.FromHtml(node.Attributes.GetNamedItem(LineColor_Key).InnerText);
            m_LineWidth = Convert.ToInt32(node.Attributes.GetNamedItem(LineWidth_Key).InnerText);
            m_LineDashStyle = ParseLineStyle(node.Attributes.GetNamedItem(LineStyle_Key).InnerText);
            break;
        }
      }
    }

    /// <summary>
    /// Serialize to the document
    /// </summary>
    /// <param name="writer"><see cref="XmlWriter"/></param>
    public void WriteXml(XmlWriter writer)
    {
      // Attributes of the root element must be written before any child element is started.
      writer.WriteAttributeString(StyleID_Key, m_ID);
      writer.WriteAttributeString(DisplayName_Key, m_DisplayName);

      //Write the call out box settings
      writer.WriteStartElement(CalloutBox_Key);
      writer.WriteAttributeString(FillColor_Key, ColorTranslator.ToHtml(m_FillColor));
      writer.WriteAttributeString(BorderColor_Key, ColorTranslator.ToHtml(m_BorderColor));
      writer.WriteAttributeString(BorderWidth_Key, m_BorderWidth.ToString());
      writer.WriteAttributeString(TextMargin_Key, CreateTextMarginString(m_TextMargin));
      writer.WriteAttributeString(DefaultText_Key,  m_DefaultText);
      writer.WriteAttributeString(IsFixed_Key, m_IsFixed.ToString());
      writer.WriteAttributeString(TextAlignment_Key, m_TextAlignment.ToString());
      writer.WriteEndElement();

      //Write the font setting
      if (m_DefaultFont != null)
      {
        writer.WriteStartElement(Font_Key);
        writer.WriteAttributeString(FontFamily_Key, m_DefaultFont.FontFamily.Name);
        writer.WriteAttributeString(FontSize_Key, m_DefaultFont.Size.ToString());
        writer.WriteAttributeString(FontStyle_Key, m_DefaultFont.Style.ToString());
        writer.WriteAttributeString(TextColor_Key, ColorTranslator.ToHtml(m_TextColor));
        writer.WriteEndElement();
      }

      //Write the call out image setting
      if (m_Image != null)
      {
        writer.WriteStartElement(Image_Key);
        writer.WriteAttributeString(ImageName_Key, m_ImageName);
        writer.WriteAttributeString(ImageAlignment_Key, m_ImageAlignment.ToString());
        writer.WriteAttributeString(ImageGuid_Key, m_ImageGuid.ToString());
        using (MemoryStream memStream = new MemoryStream())
        {
          // The image is always stored as PNG, whatever format it was loaded in.
          m_Image.Save(memStream, System.Drawing.Imaging.ImageFormat.Png);
          writer.WriteString(Convert.ToBase64String(memStream.ToArray()));
        }
        writer.WriteEndElement();
      }

      //Write the acknowledge setting.
      writer.WriteElementString(IsAcknowledgeable_Key, m_IsAcknowledgeable.ToString());
      // These two elements are always written, so a saved style always carries its acknowledge
      // settings.
      writer.WriteElementString(AcknowledgeText_Key, m_AcknowledgeText);

      //Write the connector settings, only write this node if the line width is not -1, i.e. no connector is used.
      if (m_LineWidth != -1)
      {
        writer.WriteStartElement(ConnectorLine_Key);
        writer.WriteAttributeString(LineColor_Key, ColorTranslator.ToHtml(m_LineColor));
        writer.WriteAttributeString(LineWidth_Key, m_LineWidth.ToString());
        writer.WriteAttributeString(LineStyle_Key, m_LineDashStyle.ToString());
        writer.WriteEndElement(); // Done with settings.
      }
    }
    #endregion
    /// <summary>
    /// ToString implementation for CalloutStyle
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // Returns null if no name has been set.
      return m_DisplayName;
    }
  }
}
