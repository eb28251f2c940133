using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.PKM.Flows.Core.Extensions;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
  /// <summary>
  /// This is an extension of the NumericUpDown control which allows representing multiple values.
  /// 
  /// based on http://stackoverflow.com/questions/1841307/numericupdown-set-value
  /// </summary>
  public class MultiNumericUpDown : NumericUpDown
  {
    #region FIELDS

    //NOTE: m_Values is List<decimal> on purpose.
    //For performance, I want the representation of the NumericUpDown's value and the 
    //representation of the Value property to have the same implementation type.
    private List<decimal> m_Values = new List<decimal>();
    private bool m_IsSettingValues;

    #endregion

    public MultiNumericUpDown()
    {
      // Under the designer the base behaviour is used throughout, so the list stays empty there.
      if(IsDesignMode) return;

      SetValues(new[] { Value }, setValueProperty: false);
    }

    #region PUBLIC METHODS

    public void PresentValues(IEnumerable<decimal> values)
    {
      SetValues(values, setValueProperty: true);
    }

    public void PresentValues(IEnumerable<double> values)
    {
      List<decimal> conversion = new List<decimal>();
      foreach(double value in values)
      {
        // The cast throws OverflowException for doubles outside the decimal range, including NaN
        // and infinities.
        decimal d = (decimal) value;
        conversion.Add(d);
      }

      PresentValues(conversion);
    }

    #endregion

    #region PROTECTED METHODS

    #region PROTECTED OVERRIDE METHODS

    public override void UpButton()
    {
      if (IsDesignMode) { base.UpButton(); return; }

      if(m_Values.Count > 1)
      {
        // With mixed values, stepping starts from the last distinct value and is clamped to
        // Maximum, for example last 7, Increment 5, Maximum 10 gives 10.
        decimal nextValue = (m_Values[m_Values.Count - 1] + Increment);
        Value = System.Math.Min(nextValue, Maximum);
      }
      else
      {
        base.UpButton();
      }
    }

    public override void DownButton()
    {
      if (IsDesignMode) { base.DownButton(); return; }

      if(m_Values.Count > 1)
      {
        decimal nextValue = (m_Values[m_Values.Count - 1] - Increment);
        Value = System.Math.Max(Minimum, nextValue);
      }
      else
      {
        base.DownButton();
      }
    }

    protected override void OnGotFocus(System.EventArgs e)
    {
      if (IsDesignMode) 
      { base.OnGotFocus(e); 
        return; 
      }

      base.OnGotFocus(e);
      UpdateEditText();
    }

    protected override void OnLostFocus(System.EventArgs e)
    {
      if (IsDesignMode) { base.OnLostFocus(e); return; }

      //<qc id="250830" date="Dec 8, 2014">
      //I added a check for min max on lost focus.  When an invalid value is reached,
      //this ensures that the minimum value that is possible will appear on lost focus.
      string text = this.Text;
      decimal valueFromText;

      // Text that does not parse is left for the base control to handle on lost focus.
      if(decimal.TryParse(text, out valueFromText))
      {
        if(valueFromText < this.Minimum)
        {
          Value = this.Minimum;
        }
        else if(valueFromText > this.Maximum)
        {
          Value = this.Maximum;
        }
      }
      //</qc>

      base.OnLostFocus(e);
      UpdateEditText();
    }

    protected override void OnTextBoxTextChanged(object source, System.EventArgs e)
    {
      if (IsDesignMode) { base.OnTextBoxTextChanged(source, e); return; }

      string text = this.Text;
      decimal valueFromText;

      // Only in-range numbers are pushed into Value while typing; an out-of-range value is left in
      // the text until focus is lost.
      if(decimal.TryParse(text, out valueFromText) && valueFromText >= Minimum && valueFromText <= Maximum)
      {
        Value = valueFromText;
      }
    }

    protected override void OnValueChanged(System.EventArgs e)
    {
      if (IsDesignMode) { base.OnValueChanged(e); return; }

      // While SetValues is running, the change is not reported, so presenting values does not
      // raise ValueChanged to listeners.
      if(!m_IsSettingValues)
      {
        // A change from the user collapses the selection to the one value now in the control.
        SetValues(new[] { Value }, setValueProperty: false);
        base.OnValueChanged(e);
      }
    }

    protected override void UpdateEditText()
    {
      if (IsDesignMode) { base.UpdateEditText(); return; }

      switch(m_Values.Count)
      {
          #region 0 values
        case 0:
          // With no values there is nothing to edit, so the control is disabled.
          Text = "";
          Enabled = false;
        break;
          #endregion

          #region 1 value
        case 1:
          {
            decimal value = m_Values[0];

            //<devtec>
            //So that '0.50' doesn't turn into '0.5' when I haven't even focused the numeric.
            if(!AreEquivalent(Text, value))
            {
              Text = value.ToString();
            }

            Enabled = true;
          }
        break;
          #endregion

          #region multiple values
        default:
          {
            //<devtec>
            //It isn't helpful to add multiple numeric decimal places when there are multiple values.
            Text = (Focused) ? "" : " - mixed - ";
            Enabled = true;
          }
        break;
          #endregion
      }
    }

    #endregion

    #endregion

    #region PRIVATE METHODS

    private void SetValues(IEnumerable<decimal> values, bool setValueProperty)
    {
      // Guards against re-entry: assigning Value inside this method raises OnValueChanged, which
      // calls SetValues again.
      if (m_IsSettingValues) return;

      List<decimal> distinctValues = new List<decimal>(values.Distinct());
      // Skips the work when the distinct set is unchanged, so repeated presentations of the same
      // values do not rewrite the text or raise events.
      if(m_Values.AreEqual(distinctValues)) return;

      m_IsSettingValues = true;
      try
      {
        m_Values = distinctValues;
        // Value is only assigned for a single distinct value; with several, Value keeps its old
        // number while the text shows the mixed marker.
        if(m_Values.Count == 1)
        {
          if(setValueProperty)
          {
            Value = m_Values[0];
          }
        }

        UpdateEditText();
      }
      finally
      {
        m_IsSettingValues = false;
      }
    }

    #region PRIVATE STATIC PROPERTIES

    private static bool IsDesignMode { get { return (LicenseManager.UsageMode == LicenseUsageMode.Designtime); } }

    #endregion

    #region PRIVATE STATIC METHODS

    //<devtec>
    private static bool AreEquivalent(string text, decimal value)
    {
      decimal textValue;
      return decimal.TryParse(text, out textValue) && textValue == value;
    }

    #endregion

    #endregion
  }
}
