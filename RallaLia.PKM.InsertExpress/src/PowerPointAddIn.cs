/*
 * Inserts an ActiveX control onto the currently selected PowerPoint slide and points it at a file
 * and configuration through late-bound property sets. The control ID under
 * MOBILIZER_CONTROL_ID_FUTURE is tried first, and MOBILIZER_CONTROL_ID is used when that insert
 * fails or yields no shape. When asked, a text box is added under the control. On PowerPoint 10 or
 * later, its text is pasted from a help document copied in a separate hidden Word instance, or
 * from HELP_TEXT when that document is absent. The user's clipboard is saved before the copy and
 * put back afterwards.
 */
using System;

using Microsoft.Office.Interop.PowerPoint;
using Microsoft.VisualBasic.CompilerServices;


namespace RallaLia.PKM.InsertExpress
{
    internal class PowerPointAddIn : AddInBase
    {
        public PowerPointAddIn() : base()
        {
        }

        protected override void  AddMobilizer(string fileName, string configuration, bool appendNotFoundMessage, bool Embed3ko)
        {
            Microsoft.Office.Interop.PowerPoint.Slide pptSlide;
            Microsoft.Office.Interop.PowerPoint.Shape pptShape;
            Microsoft.Office.Interop.PowerPoint.Application pptApp = (Microsoft.Office.Interop.PowerPoint.Application)(ApplicationObject);
            object missing = System.Reflection.Missing.Value;
            // Without an active window there is no selection to read a slide from, so the method
            // stops early.
            if ((pptApp.ActiveWindow == null)) {
                DisplayError(ResourceKeys.NO_ACTIVE_PRESENTATION);
                return;
            }
            // SlideIndex comes back as an object, so the check below uses a late-bound comparison
            // instead of a plain int test.
            object slideIndex = pptApp.ActiveWindow.Selection.SlideRange.SlideIndex;
            if (Operators.ConditionalCompareObjectLess(slideIndex, 1, false)) {
                DisplayError(ResourceKeys.NO_SLIDE_SELECTED);
                return;
            }
            object mobilizerControl;
            try {
                pptSlide = pptApp.ActivePresentation.Slides[slideIndex];
                try {
                    // Any exception from the preferred control ID is swallowed so that the
                    // fallback ID below gets its chance.
                    pptShape = pptSlide.Shapes.AddOLEObject(0, 0, -1, -1, m_ResourceManager.GetString(ResourceKeys.MOBILIZER_CONTROL_ID_FUTURE), "", Microsoft.Office.Core.MsoTriState.msoFalse, "", 0, "", Microsoft.Office.Core.MsoTriState.msoFalse);
                } catch (System.Exception ex) {
                    pptShape = null;
                }
                if ((pptShape == null)) {
                    pptShape = pptSlide.Shapes.AddOLEObject(0, 0, -1, -1, m_ResourceManager.GetString(ResourceKeys.MOBILIZER_CONTROL_ID), "", Microsoft.Office.Core.MsoTriState.msoFalse, "", 0, "", Microsoft.Office.Core.MsoTriState.msoFalse);
                }
                // The non-short-circuit | evaluates both sides, so a null shape raises on
                // OLEFormat and lands in the outer catch; either path ends with
                // CANT_ADD_MOBILIZER.
                if ((pptShape == null) | (pptShape.OLEFormat.Object == null)) {
                    DisplayError(ResourceKeys.CANT_ADD_MOBILIZER);
                    return;
                }
                pptShape.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                mobilizerControl = pptShape.OLEFormat.Object;
                NewLateBinding.LateSet(mobilizerControl, null, "FileName", new object[] { fileName }, null, null);
                NewLateBinding.LateSet(mobilizerControl, null, "CurrentConfiguration", new object[] { configuration }, null, null);
                // FileEmbedded is set separately because a control without that property throws
                // MissingMemberException; that is reported only when embedding was requested.
                try {
                    NewLateBinding.LateSet(mobilizerControl, null, "FileEmbedded", new object[] { Embed3ko }, null, null);
                } catch (MissingMemberException ex1) {
                    if (Embed3ko) {
                        DisplayError(Conversions.ToString(ResourceKeys.ERROR_EMBED_NOT_SUPPORTED));
                    }
                }
            } catch (System.Exception ex) {
                // The raw exception text is shown first, then the resource error message.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                DisplayError(ResourceKeys.CANT_ADD_MOBILIZER);
                return;
            }

            // pptSlide and pptShape are always assigned here, because every failure above returns.
            if (appendNotFoundMessage) {
                // The copy and paste below overwrite the clipboard, so its contents are kept here
                // and put back in the finally block.
                System.Windows.Forms.IDataObject oldContentsOfWordClipboard = System.Windows.Forms.Clipboard.GetDataObject();
                try {
                    // The box starts at zero size, aligned with the control's left edge and 1
                    // point below its bottom; width and height are fixed after the text is in.
                    Microsoft.Office.Interop.PowerPoint.Shape textBox = pptSlide.Shapes.AddTextbox(Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal, pptShape.Left, pptShape.Top + pptShape.Height + 1, 0, 0);

                    // Version is a string such as "10.0", whose Major part is 10; older versions
                    // get only the plain help text.
                    if (new System.Version(pptApp.Version).Major >= 10) {
                        string helpFilename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), m_ResourceManager.GetString(ResourceKeys.MOBILIZER_NOT_FOUND_HELP));
                        Microsoft.Office.Interop.Word.Document helpDocument = null;
                        // This Word instance is started even when the help file is missing, and is
                        // quit below in both cases.
                        Microsoft.Office.Interop.Word.Application helpApplication = new Microsoft.Office.Interop.Word.ApplicationClass();
                        if (System.IO.File.Exists(helpFilename)) {
                            object helpFileObject = helpFilename;
                            object visible = false;
                            // The twelfth argument is Visible, passed as false so the help
                            // document opens hidden.
                            helpDocument = helpApplication.Documents.Open(ref helpFileObject, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref visible, ref missing, ref missing, ref missing);
                            helpFilename = Conversions.ToString(helpFileObject);
                        }

                        // When the help file is absent helpDocument is still null here, and the
                        // plain HELP_TEXT is used instead.
                        if (helpDocument != null) {
                            // Copying the whole help document puts its formatted content on the
                            // clipboard for the paste into the text box.
                            helpDocument.Content.Select();
                            helpApplication.Selection.Copy();
                            helpApplication.Selection.EndKey(ref missing, ref missing);

                            ((Microsoft.Office.Interop.Word._Document)helpDocument).Close(ref missing, ref missing, ref missing);
                        }
                        ((Microsoft.Office.Interop.Word._Application)helpApplication).Quit(ref missing, ref missing, ref missing);


                        // The text box is selected before its text is set, so the selection moves
                        // off the control until it is selected again at the end.
                        textBox.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                        if (helpDocument != null) {
                            textBox.TextFrame.TextRange.Paste();
                        } else {
                            textBox.TextFrame.TextRange.Text = m_ResourceManager.GetString(ResourceKeys.HELP_TEXT);
                        }

                    } else {
                        textBox.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                        textBox.TextFrame.TextRange.Text = m_ResourceManager.GetString(ResourceKeys.HELP_TEXT);
                    }

                    // With the width matched to the control and word wrap on, BoundHeight gives
                    // the height the wrapped text needs, so the box fits its text.
                    textBox.Width = pptShape.Width;
                    textBox.TextFrame.WordWrap = Microsoft.Office.Core.MsoTriState.msoTrue;
                    textBox.Height = textBox.TextFrame.TextRange.BoundHeight;

                } finally {
                    // The clipboard is restored only when something was on it before.
                    if (oldContentsOfWordClipboard != null) System.Windows.Forms.Clipboard.SetDataObject(oldContentsOfWordClipboard);
                }
            }

            // Selecting the control again leaves it, and not the help text box, as the user's
            // selection.
            if ((pptShape != null)) {
                pptShape.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
            }
        }
    }

}
