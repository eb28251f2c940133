// Stand-in for PowerPoint's interop assembly: a presentation whose slides record the shapes (controls
// and text boxes) put on them, and the window's slide selection. Only what RallaLia.PKM.InsertExpress calls.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Application
    {
        string Version { get; }
        DocumentWindow ActiveWindow { get; }
        Presentation ActivePresentation { get; }
        CommandBars CommandBars { get; }
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            // Fixed in this stub; PowerPoint reports its own installed version.
            Version = "16.0";
            CommandBars = new CommandBars();
        }

        public string Version { get; set; }

        /// <summary>The open presentation's window; null while no presentation is open.</summary>
        public DocumentWindow ActiveWindow { get; private set; }

        public Presentation ActivePresentation { get; private set; }

        public CommandBars CommandBars { get; private set; }

        public Presentation Open(int slideCount)
        {
            ActivePresentation = new Presentation(slideCount);
            ActiveWindow = new DocumentWindow();
            return ActivePresentation;
        }
    }

    public class DocumentWindow
    {
        public DocumentWindow()
        {
            Selection = new Selection();
        }

        public Selection Selection { get; private set; }
    }

    public class Selection
    {
        public Selection()
        {
            SlideRange = new SlideRange();
        }

        public SlideRange SlideRange { get; private set; }
    }

    public class SlideRange
    {
        /// <summary>The selected slide's index, from 1; 0 when none is selected.</summary>
        public object SlideIndex { get; set; } = 0;
    }

    public class Presentation
    {
        internal Presentation(int slideCount)
        {
            Slides = new Slides();
            for (int i = 0; i < slideCount; i++)
            {
                Slides.Items.Add(new Slide());
            }
        }

        public Slides Slides { get; private set; }
    }

    public class Slides
    {
        internal readonly List<Slide> Items = new List<Slide>();

        public Slide this[object index]
        {
            get { return Items[Convert.ToInt32(index) - 1]; }
        }
    }

    public class Slide
    {
        public Slide()
        {
            Shapes = new Shapes();
        }

        public Shapes Shapes { get; private set; }
    }

    public class Shapes : List<Shape>
    {
        private const float DefaultControlSize = 100f;

        public Shape AddOLEObject(float Left, float Top, float Width, float Height, string ClassName, string FileName,
            MsoTriState DisplayAsIcon, string IconFileName, int IconIndex, string IconLabel, MsoTriState Link)
        {
            // A negative width or height becomes a fixed 100 points in this stub, where PowerPoint
            // gives the object its own default size.
            Shape shape = new Shape(Left, Top, Width < 0 ? DefaultControlSize : Width, Height < 0 ? DefaultControlSize : Height);
            // FileName, Link and the icon arguments are ignored here; PowerPoint can create the
            // object from a file instead of a class name.
            shape.OLEFormat = new OLEFormat(ClassName, OleControls.Create(ClassName));
            Add(shape);
            return shape;
        }

        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
        {
            Shape shape = new Shape(Left, Top, Width, Height);
            shape.TextFrame = new TextFrame();
            Add(shape);
            return shape;
        }
    }

    public class Shape
    {
        internal Shape(float left, float top, float width, float height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public OLEFormat OLEFormat { get; internal set; }

        public TextFrame TextFrame { get; internal set; }

        /// <summary>
        /// Does nothing in this stub; PowerPoint selects the shape.
        /// </summary>
        public void Select(MsoTriState Replace)
        {
        }
    }

    public class OLEFormat
    {
        internal OLEFormat(string progId, object control)
        {
            ProgID = progId;
            Object = control;
        }

        public string ProgID { get; private set; }

        public object Object { get; private set; }
    }

    public class TextFrame
    {
        public TextFrame()
        {
            TextRange = new TextRange();
        }

        public TextRange TextRange { get; private set; }

        public MsoTriState WordWrap { get; set; }
    }

    public class TextRange
    {
        private const float LineHeight = 14f;

        public string Text { get; set; } = string.Empty;

        public float BoundHeight
        {
            // A fixed 14 points per line in this stub; PowerPoint measures the laid-out text.
            get { return LineHeight * Text.Split('\n').Length; }
        }

        public void Paste()
        {
            Text += OfficeClipboard.Text;
        }
    }
}
