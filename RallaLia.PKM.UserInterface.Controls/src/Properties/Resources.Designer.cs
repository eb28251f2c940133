namespace RallaLia.PKM.UserInterface.Controls.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static Bitmap align_background_image_bottom_center
        {
            get
            {
                object obj2 = ResourceManager.GetObject("align_background_image_bottom_center", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap align_background_image_bottom_left
        {
            get
            {
                object obj2 = ResourceManager.GetObject("align_background_image_bottom_left", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap align_background_image_bottom_right
        {
            get
            {
                object obj2 = ResourceManager.GetObject("align_background_image_bottom_right", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap align_background_image_middle_center
        {
            get
            {
                object obj2 = ResourceManager.GetObject("align_background_image_middle_center", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap align_background_image_middle_left
        {
            get
            {
                object obj2 = ResourceManager.GetObject("align_background_image_middle_left", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap align_background_image_middle_right
        {
            get
            {
                object obj2 = ResourceManager.GetObject("align_background_image_middle_right", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap align_background_image_top_center
        {
            get
            {
                object obj2 = ResourceManager.GetObject("align_background_image_top_center", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap align_background_image_top_left
        {
            get
            {
                object obj2 = ResourceManager.GetObject("align_background_image_top_left", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap align_background_image_top_right
        {
            get
            {
                object obj2 = ResourceManager.GetObject("align_background_image_top_right", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap boldhs
        {
            get
            {
                object obj2 = ResourceManager.GetObject("boldhs", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static Bitmap CorrectAnswer
        {
            get
            {
                object obj2 = ResourceManager.GetObject("CorrectAnswer", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap CorrectFeedback
        {
            get
            {
                object obj2 = ResourceManager.GetObject("CorrectFeedback", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap FontColour
        {
            get
            {
                object obj2 = ResourceManager.GetObject("FontColour", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap image
        {
            get
            {
                object obj2 = ResourceManager.GetObject("image", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap ImageAlign
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ImageAlign", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap ImageRemove
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ImageRemove", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap IncorrectAnswer
        {
            get
            {
                object obj2 = ResourceManager.GetObject("IncorrectAnswer", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap IncorrectFeedback
        {
            get
            {
                object obj2 = ResourceManager.GetObject("IncorrectFeedback", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap IndentHS
        {
            get
            {
                object obj2 = ResourceManager.GetObject("IndentHS", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap ItalicHS
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ItalicHS", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap List_BulletsHS
        {
            get
            {
                object obj2 = ResourceManager.GetObject("List_BulletsHS", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap List_NumberedHS
        {
            get
            {
                object obj2 = ResourceManager.GetObject("List_NumberedHS", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap Margins
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Margins", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap OutdentHS
        {
            get
            {
                object obj2 = ResourceManager.GetObject("OutdentHS", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("RallaLia.PKM.UserInterface.Controls.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        internal static Bitmap TextAlignCenter
        {
            get
            {
                object obj2 = ResourceManager.GetObject("TextAlignCenter", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap TextAlignLeft
        {
            get
            {
                object obj2 = ResourceManager.GetObject("TextAlignLeft", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap TextAlignRight
        {
            get
            {
                object obj2 = ResourceManager.GetObject("TextAlignRight", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap Underline
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Underline", resourceCulture);
                return (Bitmap) obj2;
            }
        }

        internal static Bitmap UnselectedFeedback
        {
            get
            {
                object obj2 = ResourceManager.GetObject("UnselectedFeedback", resourceCulture);
                return (Bitmap) obj2;
            }
        }
    }
}
