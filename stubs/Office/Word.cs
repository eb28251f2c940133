// Stand-in for Word's interop assembly: an application with documents that record their text and the
// controls inserted into them, a selection, and a clipboard of its own. Only what RallaLia.PKM.InsertExpress calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public interface _Application
    {
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Application : _Application
    {
        Application Application { get; }
        string Version { get; }
        Document ActiveDocument { get; }
        Documents Documents { get; }
        Selection Selection { get; }
        CommandBars CommandBars { get; }
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            Version = "16.0";
            Documents = new Documents(this);
            Selection = new Selection(this);
            CommandBars = new CommandBars();
        }

        public Application Application
        {
            get { return this; }
        }

        public string Version { get; set; }

        public Document ActiveDocument
        {
            // Gives null in this stub when no document is open, unlike Word, which raises an
            // error.
            get { return Documents.Count == 0 ? null : Documents.Items[Documents.Count - 1]; }
        }

        public Documents Documents { get; private set; }

        public Selection Selection { get; private set; }

        public CommandBars CommandBars { get; private set; }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            // This stub only drops the documents, whatever SaveChanges says; Word quits.
            Documents.Items.Clear();
        }
    }

    public class Documents
    {
        private readonly ApplicationClass m_Application;

        internal readonly List<Document> Items = new List<Document>();

        internal Documents(ApplicationClass application)
        {
            m_Application = application;
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public Document Add()
        {
            Document document = new Document(m_Application, null);
            Items.Add(document);
            return document;
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog)
        {
            Document document = new Document(m_Application, File.ReadAllText(Convert.ToString(FileName)));
            // Inserted first while ActiveDocument gives the last, so an opened document does not
            // become active in this stub, unlike in Word.
            Items.Insert(0, document);
            return document;
        }
    }

    public interface _Document
    {
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class Document : _Document
    {
        private readonly ApplicationClass m_Application;

        internal Document(ApplicationClass application, string text)
        {
            m_Application = application;
            Text = new StringBuilder(text ?? string.Empty);
            InlineShapes = new InlineShapes(this);
            Content = new Range(this);
        }

        /// <summary>The document's text, controls aside.</summary>
        public StringBuilder Text { get; private set; }

        public InlineShapes InlineShapes { get; private set; }

        public Range Content { get; private set; }

        public bool FormsDesign { get; private set; }

        public void ToggleFormsDesign()
        {
            FormsDesign = !FormsDesign;
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            m_Application.Documents.Items.Remove(this);
        }

        internal ApplicationClass Application
        {
            get { return m_Application; }
        }
    }

    public class Range
    {
        private readonly Document m_Document;

        internal Range(Document document)
        {
            m_Document = document;
        }

        public void Select()
        {
            ((Selection)m_Document.Application.Selection).SelectedText = m_Document.Text.ToString();
        }
    }

    public class Selection
    {
        private readonly ApplicationClass m_Application;

        internal Selection(ApplicationClass application)
        {
            m_Application = application;
        }

        internal string SelectedText { get; set; }

        public InlineShapes InlineShapes
        {
            // Gives every inline shape of the active document here; Word's gives only those in the
            // selection.
            get { return m_Application.ActiveDocument.InlineShapes; }
        }

        public int EndKey(ref object Unit, ref object Extend)
        {
            SelectedText = null;
            // Always returns 0 here; Word returns how far the selection moved.
            return 0;
        }

        public void Copy()
        {
            OfficeClipboard.Text = SelectedText;
        }

        public void Paste()
        {
            InsertAfter(OfficeClipboard.Text);
        }

        public void InsertParagraph()
        {
            InsertAfter(Environment.NewLine);
        }

        public void InsertAfter(string Text)
        {
            // Appends at the document's end whatever the selection is; Word inserts at the end of
            // the selection.
            m_Application.ActiveDocument.Text.Append(Text);
        }
    }

    public class InlineShapes : List<InlineShape>
    {
        private readonly Document m_Document;

        internal InlineShapes(Document document)
        {
            m_Document = document;
        }

        /// <summary>Inserts the ActiveX control registered as ClassType at the selection.</summary>
        public InlineShape AddOLEControl(ref object ClassType, ref object Range)
        {
            InlineShape shape = new InlineShape(Convert.ToString(ClassType), OleControls.Create(Convert.ToString(ClassType)));
            Add(shape);
            m_Document.Text.Append('\u0001');
            return shape;
        }
    }

    public class InlineShape
    {
        internal InlineShape(string classType, object control)
        {
            OLEFormat = new OLEFormat(classType, control);
        }

        public OLEFormat OLEFormat { get; private set; }

        /// <summary>
        /// Does nothing in this stub; Word selects the shape.
        /// </summary>
        public void Select()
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
}
