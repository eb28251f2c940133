/*
 * Inserts an ActiveX control inline at the Word selection and points it at a file and
 * configuration through late-bound property sets. The control ID under MOBILIZER_CONTROL_ID_FUTURE
 * is tried first, and MOBILIZER_CONTROL_ID is used when that fails. Afterwards the document is put
 * into forms design mode. When asked, help content is added after two new paragraphs. On Word 10
 * or later it is copied from a help document opened hidden in the same Word instance, or taken
 * from HELP_TEXT when that file is absent. The user's clipboard is saved and restored around this
 * step.
 */
using System;

using Microsoft.Office.Interop.Word;
using Microsoft.VisualBasic.CompilerServices;

namespace RallaLia.PKM.InsertExpress
{
    internal class WordAddIn : AddInBase
    {
        public WordAddIn() : base() {
        }

        protected override void AddMobilizer(string fileName, string configuration, bool appendNotFoundMessage, bool Embed3ko)
        {
            Microsoft.Office.Interop.Word.InlineShape inShape;
            Microsoft.Office.Interop.Word.Application app = (Microsoft.Office.Interop.Word.Application)ApplicationObject;
            object missing = System.Reflection.Missing.Value;
            if ((app.ActiveDocument == null)) {
                DisplayError(ResourceKeys.NO_ACTIVE_DOCUMENT);
                return;
            }

            try {
                try {
                    object futureControlId = m_ResourceManager.GetString(ResourceKeys.MOBILIZER_CONTROL_ID_FUTURE);
                    // An exception from the preferred control ID is swallowed so the fallback ID
                    // below is tried.
                    inShape = app.Selection.InlineShapes.AddOLEControl(ref futureControlId, ref missing);
                } catch (System.Exception ex) {
                    inShape = null;
                }

                if ((inShape == null)) {
                    object controlId = m_ResourceManager.GetString(ResourceKeys.MOBILIZER_CONTROL_ID);
                    inShape = app.Selection.InlineShapes.AddOLEControl(ref controlId, ref missing);
                }

                // Both operands of | are evaluated, so a null shape throws on OLEFormat and
                // reaches the outer catch, which shows the same CANT_ADD_MOBILIZER error.
                if ((inShape == null) | (inShape.OLEFormat.Object == null)) {
                    DisplayError(ResourceKeys.CANT_ADD_MOBILIZER);
                    return;
                }

                // EndKey with default arguments moves the insertion point past the new control, so
                // text added later follows it.
                inShape.Select();
                app.Selection.EndKey(ref missing, ref missing);
                //Insert a Reference to the Mobilizer
                object mobilizerControl = inShape.OLEFormat.Object;
                NewLateBinding.LateSet(mobilizerControl, null, "FileName", new object[] { fileName }, null, null);
                NewLateBinding.LateSet(mobilizerControl, null, "CurrentConfiguration", new object[] { configuration }, null, null);
                try {
                    // A control without FileEmbedded throws MissingMemberException; that is
                    // reported only when embedding was requested.
                    NewLateBinding.LateSet(mobilizerControl, null, "FileEmbedded", new object[] { Embed3ko }, null, null);
                }
                catch (MissingMemberException ex) {
                    if (Embed3ko) {
                        DisplayError(Conversions.ToString(ResourceKeys.ERROR_EMBED_NOT_SUPPORTED));
                    }
                }
            } catch (System.Exception ex2) {
                DisplayError(ResourceKeys.CANT_ADD_MOBILIZER);
                return;
            }

            // This runs only after a successful insert, and the check keeps ToggleFormsDesign from
            // switching an already active design mode off.
            if ((app.ActiveDocument.FormsDesign == false)) {
                app.ActiveDocument.ToggleFormsDesign();
            }

            if (appendNotFoundMessage) {
                // The copy and paste below overwrite the clipboard, so its contents are kept and
                // put back in the finally block.
                System.Windows.Forms.IDataObject oldContentsOfWordClipboard = System.Windows.Forms.Clipboard.GetDataObject();
                try {
                    // Version is a string such as "10.0", whose Major part is 10; earlier versions
                    // get only the plain text.
                    if (new System.Version(app.Application.Version).Major >= 10) {
                        string helpFilename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), m_ResourceManager.GetString(ResourceKeys.MOBILIZER_NOT_FOUND_HELP));
                        Microsoft.Office.Interop.Word.Document helpDocument = null;
                        if (System.IO.File.Exists(helpFilename)) {
                            object helpFileObject = helpFilename;
                            object visible = false;
                            // The twelfth argument is Visible, passed as false, so the help
                            // document opens hidden in the running Word instance.
                            helpDocument = app.Documents.Open(ref helpFileObject, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref visible, ref missing, ref missing, ref missing);
                            helpFilename = Conversions.ToString(helpFileObject);
                        }

                        // When the help file is absent helpDocument is still null here and the
                        // plain help text is inserted instead.
                        if (helpDocument != null) {
                        // The help document's whole content goes onto the clipboard, and the
                        // document is closed before the paste so the paste lands in the original
                        // document's selection.
                        helpDocument.Content.Select();
                        app.Selection.Copy();
                        app.Selection.EndKey(ref missing, ref missing);

                        ((Microsoft.Office.Interop.Word._Document)helpDocument).Close(ref missing, ref missing, ref missing);

                        // Two new paragraphs separate the pasted help from the control.
                        app.Selection.InsertParagraph();
                        app.Selection.InsertParagraph();
                        app.Selection.Paste();
                        app.Selection.EndKey(ref missing, ref missing);
                        } else {
                            // This fallback matches the pre-10 branch below: two paragraphs, then
                            // HELP_TEXT inserted after the selection.
                            app.Selection.InsertParagraph();
                            app.Selection.InsertParagraph();
                            app.Selection.InsertAfter(m_ResourceManager.GetString(ResourceKeys.HELP_TEXT));
                        }

                    } else {
                        app.Selection.InsertParagraph();
                        app.Selection.InsertParagraph();
                        app.Selection.InsertAfter(m_ResourceManager.GetString(ResourceKeys.HELP_TEXT));
                    }
                } finally {
                    // The clipboard is restored only when it held something before.
                    if (oldContentsOfWordClipboard != null) System.Windows.Forms.Clipboard.SetDataObject(oldContentsOfWordClipboard);
                }
            }

            // inShape is always non-null here because every failure returns earlier, so the
            // control ends up selected.
            if ((inShape != null)) {
                inShape.Select();
            }
        }
    }

}
