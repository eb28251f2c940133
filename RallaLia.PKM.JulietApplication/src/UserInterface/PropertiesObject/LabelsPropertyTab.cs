/*
 * Adds a tab to the property grid that lists labels as editable string rows. GetProperties finds a
 * Labels list either as the shown object itself or, by reflection, through its public Labels
 * property. It wraps each entry in a LabelRow, and edits in the grid go straight to the wrapped
 * Label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Design;

namespace RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject
{
    /// <summary>
    /// The property explorer's labels tab: one row per label of the shown object (its Labels
    /// property, or the object itself when it is a Labels list).
    /// </summary>
    public class LabelsPropertyTab : PropertyTab
    {
        public override string TabName
        {
            get { return "Labels"; }
        }

        public override Bitmap Bitmap
        {
            // A blank bitmap, so the tab button shows no picture.
            get { return new Bitmap(16, 16); }
        }

        public override PropertyDescriptorCollection GetProperties(object component)
        {
            return GetProperties(component, null);
        }

        /// <summary>
        /// The attributes filter is not applied; every label gets a row.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes)
        {
            PropertyDescriptorCollection rows = new PropertyDescriptorCollection(null);
            Labels labels = component as Labels;
            if (labels == null && component != null)
            {
                // Matches only a public property named Labels whose type is Labels.
                // PartProperties.Labels is such a property; Browsable(false) keeps it off the
                // normal tab, so it appears only here.
                System.Reflection.PropertyInfo property = component.GetType().GetProperty("Labels", typeof(Labels));
                labels = property != null ? property.GetValue(component, null) as Labels : null;
            }
            if (labels != null)
            {
                for (int i = 0; i < labels.Count; i++)
                {
                    // Each entry is cast to Label, so a list holding anything else throws
                    // InvalidCastException.
                    rows.Add(new LabelRow((Label)labels[i], i));
                }
            }
            return rows;
        }

        /// <summary>A row named after the label, whose value is the label's value.</summary>
        private sealed class LabelRow : PropertyDescriptor
        {
            private readonly Label m_Label;

            public LabelRow(Label label, int index)
                : base(string.IsNullOrEmpty(label.Description) ? "Label" + index : label.Description, null)
            {
                m_Label = label;
            }

            public override Type ComponentType
            {
                get { return typeof(Labels); }
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type PropertyType
            {
                get { return typeof(string); }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                // The component argument is ignored; reads and writes always use the Label this
                // row was built with.
                return m_Label.Value;
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                // A null or non-string value is stored as an empty string.
                m_Label.Value = value as string ?? string.Empty;
            }

            public override bool ShouldSerializeValue(object component)
            {
                // Returning false makes the grid show the value in normal rather than bold type.
                return false;
            }
        }
    }
}
