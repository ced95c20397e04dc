/*
 * Provides a Windows Forms user control that wraps one TextBox and keeps its text limited to a
 * decimal number between Minimum and Maximum. KeyPress screens each typed character before it
 * reaches the box, and KeyDown handles copy, cut, paste and Delete. TextChanged then parses
 * whatever text results and publishes it through NumericValue, which raises NumericValueChanged,
 * or else puts back the last accepted value. TextChanged and LostFocus share the m_isNoChangeEvent
 * flag so that text they write back is not processed a second time. NumericValue and Text both
 * read and write m_currentNumericValue, and writing either one sets the inner box's text, which
 * raises TextChanged when the text differs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace  DiverPocket.Gui.Controls
{
    /// <summary>
    /// NumericTextBox
    /// </summary>
    class NumericTexBox : UserControl
    {
        /// <summary>
        /// Bounds default to -1,000,000 and 1,000,000 in the constructor. They are checked when a
        /// key is typed, on Ctrl+V paste and in TextChanged, but not by the NumericValue or Text
        /// setters.
        /// </summary>
        private decimal minimum;
        private decimal maximum;
        /// <summary>
        /// Holds the value of the Enabled property declared below, which hides the base property.
        /// It starts as the inner text box's designer state.
        /// </summary>
        private bool m_enabled;
        private bool m_allowNegative;
        /// <summary>
        /// Re-entrancy flag. While it is true, TextChanged returns early, so assignments to
        /// tbNumeric.Text made inside TextChanged or LostFocus are not parsed again. Text that is
        /// empty, a lone separator or a lone minus is still handled, because that check comes
        /// before this flag.
        /// </summary>
        private bool m_isNoChangeEvent;
        private bool m_allowDecimal = true;

        public event EventHandler NumericValueChanged;

        /// <summary>
        /// Last value parsed by TextChanged or LostFocus. It is read only for the length of its
        /// string, which helps TextChanged decide whether to move the cursor back after the text is
        /// rewritten.
        /// </summary>
        private decimal? m_internalValue = null;
        /// <summary>
        /// Backing store shared by NumericValue and Text. It is null when the box is empty or the
        /// last assigned value could not be converted to decimal.
        /// </summary>
        private decimal? m_currentNumericValue = null;

        /// <summary>
        /// Precision must stay above both scales, because the scale setters reject any value
        /// greater than or equal to NumericPrecision.
        /// </summary>
        private int m_precision = 8;
        private int m_scaleOnFocus = 2;
        private int m_scaleOnLostFocus = 2;

        /// <summary>
        /// When true, KeyPress rejects a character that would put more than m_scaleOnFocus digits
        /// after the separator. For example, with scale 2, typing 3 at the end of 1.25 gives 1.253,
        /// which has 3 digits after the point, so the key is discarded.
        /// </summary>
        private bool m_checkPrecision = false;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public NumericTexBox()
        {
            // The designer must create tbNumeric before the handlers below are attached to it.
            InitializeComponent();
            this.maximum = new decimal(1000000);
            this.minimum = new decimal(-1000000);

            this.m_enabled = this.tbNumeric.Enabled;
            this.tbNumeric.TextAlign = HorizontalAlignment.Right;
            this.tbNumeric.Text = "";
            // These handlers make up the whole editing pipeline. KeyPress and KeyDown run before
            // the text changes, and TextChanged runs after it.
            this.tbNumeric.LostFocus += new EventHandler(tbNumeric_LostFocus);
            this.tbNumeric.GotFocus += new EventHandler(tbNumeric_GotFocus);
            this.tbNumeric.TextChanged += new EventHandler(tbNumeric_TextChanged);
            this.tbNumeric.KeyDown += new KeyEventHandler(tbNumeric_KeyDown);
            this.tbNumeric.KeyPress += new KeyPressEventHandler(tbNumeric_KeyPress);
            this.tbNumeric.Validating += new CancelEventHandler(tbNumeric_Validating);
        }

        /// <summary>
        /// Sets the state of the control. Determines whether the control is accessible.
        /// Microsoft Windows "complete" policy - A control should either be active or hidden.
        /// </summary>
        public new bool Enabled
        {
            get { return this.m_enabled; }
            set
            {
                this.m_enabled = value;
                // Only the inner text box is switched. Because this property hides Control.Enabled
                // with new, code that reaches the control through a Control reference sets the
                // base property instead.
                this.tbNumeric.Enabled = this.m_enabled;
            }
        }

        /// <summary>
        /// Gets or sets maximum number of decimals (precision) in value.
        /// </summary>
        public int NumericPrecision
        {
            get { return this.m_precision; }
            set 
            {
                if (value < 0)
                {
                    // An invalid value shows a message and is ignored, leaving the old precision
                    // in place.
                    MessageBox.Show("Precision cannot be negative!", "Numeric TextBox", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }

                // Lowering precision below the on-focus scale pulls that scale down first. The
                // assignment passes the scale setter's check because m_precision still holds the
                // old, larger value at that point. For example, with precision 8 and scale 2,
                // setting precision 1 sets scale to 1 and then precision to 1. The scale used when
                // focus is lost is not adjusted.
                if (value < this.NumericScaleOnFocus) 
                {
                    this.NumericScaleOnFocus = value;
                }
                this.m_precision = value; 
            }
        }

        /// <summary>
        /// Gets or sets boolean value indicating whether a decimal point is allowed.
        /// </summary>
        public bool AllowDecimal
        {
            get { return this.m_allowDecimal; }
            set { this.m_allowDecimal = value; }
        }

        
        /// <summary>
        /// Gets or sets boolean value indicating whether the value's precision should
        /// be checked after each character input. (Done on TextChanged event).
        /// </summary>
        public bool CheckPrecision
        {
            get { return this.m_checkPrecision; }
            set { this.m_checkPrecision = value;}

        }


        /// <summary>
        /// Gets or sets the maximum number of digits to the RIGHT of the decimal 
        /// seperator, when the control has the focus.
        /// </summary>
        public int NumericScaleOnFocus
        {
            get { return this.m_scaleOnFocus; }
            set 
            {
                if (value < 0)
                {
                    MessageBox.Show("Scale cannot be negative!", "Numeric TextBox", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }

                // The scale must be strictly below precision. With the default precision of 8, the
                // largest accepted scale is 7.
                if (value >= this.NumericPrecision)                
                {
                    MessageBox.Show("Scale cannot be larger than precission!", "Numeric TextBox", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }


                this.m_scaleOnFocus = value; 
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of digits to the RIGHT of the decimal 
        /// seperator, when the control does not have the focus
        /// </summary>
        public int NumericScaleOnLostFocus
        {
            get { return this.m_scaleOnLostFocus; }
            set 
            {
                if (value < 0) 
                {
                    MessageBox.Show("Scale cannot be negative!", "Numeric TextBox", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }

                if (value >= this.NumericPrecision)
                {
                    MessageBox.Show("Scale cannot be larger than precesion!", "Numeric TextBox", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }

                this.m_scaleOnLostFocus = value; 
            }
        }

                
        /// <summary>
        /// Gets or sets a boolean value indicating whether the control allows negative numbers.
        /// </summary>
        public bool AllowNegative
        {
            get { return this.m_allowNegative; }
            set { this.m_allowNegative = value; }
        }


        /// <summary>
        /// The decimal seperator in current culture.
        /// </summary>
        private string DecimalSeperator
        {
            get
            {
                // The separator is read from NumberFormatInfo.CurrentInfo on every call, so it
                // follows the current culture at the time of each keystroke.
                return System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            }
        }

        /// <summary>
        /// The group seperator in the current culture.
        /// </summary>
        private string GroupSeperator
        {
            get
            {
                return System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
            }
        }

                
        /// <summary>
        /// Gets or sets the value in the control. The value that get/set is a 
        /// decimal value, resulting from a parsing of the text.
        /// </summary>
        public object NumericValue
        {
            get
            {
                // Returns a boxed decimal, or null when no value is set.
                return this.m_currentNumericValue;
            }

            set
            {
                // Assigning null always clears the box and raises NumericValueChanged, even when
                // the value was already null.
                if (value == null)
                {
                    this.tbNumeric.Text = string.Empty;
                    this.m_currentNumericValue = null;
                    this.OnNumericValueChanged(new EventArgs());
                    return;
                }

                // Object.Equals compares type as well as value. An int 5 is therefore not equal to
                // a stored decimal 5, so the text is rewritten and the event raised anyway.
                if (!value.Equals(this.m_currentNumericValue))
                {
                    // The text is written before the value is stored. The TextChanged this raises
                    // may itself assign NumericValue, so NumericValueChanged can be raised twice
                    // for one assignment.
                    this.tbNumeric.Text = System.Convert.ToString(value);
                    try
                    {
                        this.m_currentNumericValue = System.Convert.ToDecimal(value);
                    }
                    catch
                    {
                        // A value that Convert.ToDecimal cannot handle leaves its string in the
                        // box while the stored value becomes null.
                        this.m_currentNumericValue = null;
                    }
                    this.OnNumericValueChanged(new EventArgs());

                }
            }
        }


        /// <summary>
        /// Clears the text in the control.
        /// </summary>
        public void Clear()
        {
            // Emptying the text runs TextChanged, which sets NumericValue to null and raises
            // NumericValueChanged.
            this.tbNumeric.Text = string.Empty;
        }

        #region Events

        /// <summary>
        /// Event raised after a key has been processed on the textbox component.
        /// This is handled before the text is written into the component.
        /// Used to check that only the correct input is allowed.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyPressEventHandler</param>
        private void tbNumeric_KeyPress(object sender, KeyPressEventArgs e)
        {
            bool hadDotBeforeCursor = false;
            int cursorPos = 0;

            // Group separators are never accepted as typed input. The later parsing in TextChanged
            // does not allow them either.
            if (e.KeyChar.Equals(Convert.ToChar(this.GroupSeperator)))
            {
                e.Handled = true;
                return;
            }

            // Minus toggles the sign rather than inserting a character. Without a minus in the
            // text, one is put in front and the cursor moves right by one to stay on the same
            // digit. With a minus already present, the number is negated instead.
            if (e.KeyChar.Equals('-'))
            {
                if (this.AllowNegative)
                {
                    if (this.tbNumeric.Text.IndexOf('-') < 0)
                    {
                        cursorPos = this.tbNumeric.SelectionStart;

                        this.tbNumeric.Text = "-" + this.tbNumeric.Text;

                        this.tbNumeric.SelectionStart = cursorPos + 1;
                        e.Handled = true;

                        return;
                    }

                    int selectionLength = this.tbNumeric.SelectionLength;
                    if (selectionLength == 0)
                    {
                        cursorPos = this.tbNumeric.SelectionStart;
                        // The number is negated by parsing it as a double. For example, -12.5
                        // times -1 gives 12.5, and the cursor moves one place left to make up for
                        // the removed sign. A lone minus becomes empty.
                        this.tbNumeric.Text = this.tbNumeric.Text.Trim() == "-" ? string.Empty : Convert.ToString(Convert.ToDouble(this.tbNumeric.Text) * -1);

                        if (cursorPos - 1 < 0)
                            this.tbNumeric.SelectionStart = 0;
                        else
                            this.tbNumeric.SelectionStart = cursorPos - 1;

                        e.Handled = true; 
                    }
                    else
                    {
                        // When the whole text is selected, typing minus replaces it with a lone
                        // minus, which TextChanged keeps without changing NumericValue.
                        if (this.tbNumeric.SelectionLength == this.tbNumeric.TextLength)
                        {
                            this.tbNumeric.Text = "-";
                        }
                        e.Handled = true;
                    }

                    e.Handled = true;
                    return;
                }
                else
                {
                    // Negative numbers are not allowed, so the minus key is discarded.
                    e.Handled = true;
                    return;
                }

            }

            // Ignore '+' sign
            if (e.KeyChar.Equals('+'))
            {
                // Plus turns a negative number positive the same way minus negates it, or clears
                // the box when all of its text is selected. In every case the plus character
                // itself is discarded.
                if (this.tbNumeric.Text.IndexOf('-') >= 0)
                {
                    int selectionLength = this.tbNumeric.SelectionLength;
                    if (selectionLength == 0)
                    {
                        cursorPos = this.tbNumeric.SelectionStart;
                        this.tbNumeric.Text = this.tbNumeric.Text.Trim() == "-" ? string.Empty : Convert.ToString(Convert.ToDouble(this.tbNumeric.Text) * -1);
                        this.tbNumeric.SelectionStart = Math.Max(0, cursorPos - 1);
                        e.Handled = true;
                    }
                    else if (this.tbNumeric.TextLength == this.tbNumeric.SelectionLength)
                    {
                        this.tbNumeric.Text = string.Empty;
                        e.Handled = true;
                    }
                }
                e.Handled = true;
                return;
            }

            // Backspace deletes
            if (e.KeyChar == (char)8)
            {
                // Backspace clears the box only when all of its non-blank text is selected. Any
                // other backspace is left to the TextBox's default handling.
                if (tbNumeric.SelectionLength == tbNumeric.Text.Length && !tbNumeric.Text.Trim().Equals(string.Empty))
                {
                    tbNumeric.Text = string.Empty;
                    tbNumeric.SelectionStart = 0;
                    e.Handled = true;
                }
                return;
            }

            // It is a character 
            string validChars = string.Empty;
            // Only digits, plus the current culture's separator when decimals are allowed, get
            // past this point. Every other character is discarded.
            if (this.AllowDecimal)
            {
                validChars = "1234567890" + this.DecimalSeperator;
            }
            else
            {
                validChars = "1234567890";
            }

            if (validChars.IndexOf(e.KeyChar) < 0)
            {
                e.Handled = true;
                return;
            }

            // Check if cursor is before the (old) decimal point position ...
            if ((this.m_scaleOnFocus != 0) && (this.tbNumeric.Text.IndexOf(this.DecimalSeperator) >= 0))
            {
                // True when the cursor is at or before the separator. For example, in 12.34 the
                // separator is at index 2, so cursor positions 0 to 2 count.
                hadDotBeforeCursor = this.tbNumeric.SelectionStart < this.tbNumeric.Text.IndexOf(this.DecimalSeperator) + 1;
            }

            if (e.KeyChar.ToString() == this.DecimalSeperator)
            {
                // A second separator is rejected.
                if (this.tbNumeric.Text.Trim().IndexOf(this.DecimalSeperator) >= 0)
                {
                    e.Handled = true;
                    return;
                }

                if (hadDotBeforeCursor)
                {
                    this.tbNumeric.SelectionStart = this.tbNumeric.Text.IndexOf(this.DecimalSeperator) + 1; ;
                    this.tbNumeric.SelectionLength = 0;
                }

            }

            int cursorPos2 = this.tbNumeric.SelectionStart;
            int selectionLength2 = this.tbNumeric.SelectionLength;
            int textLength = this.tbNumeric.Text.Length;

            // Builds the text as it would look after this key, with the key replacing any
            // selection. For example, text 123 with cursor 1 and one character selected gives 1,
            // then 9, then 3, which is 193.
            string newText = this.tbNumeric.Text.Substring(0, cursorPos2) +
                            e.KeyChar.ToString() +
                            this.tbNumeric.Text.Substring(cursorPos2 + selectionLength2, textLength - cursorPos2 - selectionLength2);

            decimal testValue = new decimal();
            testValue = 0;
            bool parsingSuccess = true;
            try
            {
                // The text is parsed with the default number style and the current culture. A
                // failed parse, such as a lone separator, does not block the key, so partial input
                // can still be typed.
                testValue = decimal.Parse((newText));
            }
            catch (Exception)
            {
                parsingSuccess = false;
            }

            if (parsingSuccess)
            {
                // Rejects keys that would move the value out of range. For example, with the
                // default maximum, 100000 plus another 0 gives 1000000, which is allowed, but one
                // more 0 exceeds the maximum and is discarded.
                if (testValue > this.maximum || testValue < this.minimum)
                {
                    e.Handled = true;
                    return;
                }

                try
                {
                    if (this.m_checkPrecision)
                    {
                        if (newText.IndexOf(this.DecimalSeperator) >= 0)
                        {
                            int numberAfterPoint = newText.Length - newText.IndexOf(this.DecimalSeperator) - 1;
                            if (numberAfterPoint > this.m_scaleOnFocus)
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }
                catch
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Event raised when a key is down until the moment the key is released.
        /// This is handled before the text is written into the component.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyEventHandler</param>
        private void tbNumeric_KeyDown(object sender, KeyEventArgs e)
        {
            // The paste text is built the same way as in KeyPress, but parsed with only
            // AllowDecimalPoint. Pasted text with a sign, white space or group separators
            // therefore fails to parse and is ignored.
            if (e.KeyCode == Keys.V && ((e.Modifiers & Keys.Control) != 0))
            {
                int cursorPos = this.tbNumeric.SelectionStart;
                int selectionLength = this.tbNumeric.SelectionLength;
                int textLength = this.tbNumeric.Text.Length;

                IDataObject clipboardData = Clipboard.GetDataObject();
                string testString = clipboardData != null ? Convert.ToString(clipboardData.GetData(DataFormats.Text)) : string.Empty;

                string newText = this.tbNumeric.Text.Substring(0, cursorPos) +
                                    testString +
                                    this.tbNumeric.Text.Substring(cursorPos + selectionLength, textLength - cursorPos - selectionLength);

                NumberStyles style;
                System.Globalization.CultureInfo culture;
                decimal testValue = new decimal();
                testValue = 0;
                style = NumberStyles.AllowDecimalPoint;
                culture = System.Globalization.CultureInfo.CurrentCulture;
                try
                {
                    bool parsingSuccess = true;
                    try
                    {
                        testValue = decimal.Parse(newText, style, culture);
                    }
                    catch (Exception)
                    {
                        parsingSuccess = false;
                    }

                    if (parsingSuccess)
                    {
                        if (testValue <= this.maximum && testValue >= this.minimum)
                        {
                            // Goes through the control's Text setter, which writes the box, stores
                            // the decimal and raises NumericValueChanged.
                            this.Text = newText;
                        }
                    }
                }
                catch
                {
                }
                // Ctrl+V is marked handled whether or not the paste was accepted.
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.C && ((e.Modifiers & Keys.Control) != 0))
            {
                // Copy and cut always take the whole text, not just the selection.
                Clipboard.SetDataObject(tbNumeric.Text);
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.X && ((e.Modifiers & Keys.Control) != 0))
            {
                Clipboard.SetDataObject(tbNumeric.Text);
                tbNumeric.Text = string.Empty;
                // Emptying the box has already run TextChanged, which set NumericValue to null and
                // raised the event. This line only resets the stored field directly.
                m_currentNumericValue = null;
                e.Handled = true;
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    // Without a minus sign, Delete clears the box only when all of its text is
                    // selected. Otherwise the key keeps its default behaviour.
                    if (this.tbNumeric.Text.IndexOf('-') < 0)
                    {
                        if (this.tbNumeric.SelectionLength == this.tbNumeric.Text.Length)
                        {
                            this.tbNumeric.Text = string.Empty;
                            this.tbNumeric.SelectionStart = 0;
                            e.Handled = true;
                        }
                        return;
                    }
                    else
                    {
                        double selectedValue;
                        if (this.tbNumeric.SelectionLength == this.tbNumeric.Text.Length)
                        {
                            this.tbNumeric.Text = string.Empty;
                            this.tbNumeric.SelectionStart = 0;
                            e.Handled = true;
                        }
                        else if (this.tbNumeric.SelectionLength > 0 && this.tbNumeric.SelectedText != "-" && double.TryParse(this.tbNumeric.SelectedText, out selectedValue) && selectedValue ==
                                 Math.Abs(Convert.ToDouble(this.tbNumeric.Text)))
                        {
                            this.tbNumeric.Text = string.Empty;
                            this.tbNumeric.SelectionStart = 0;
                            e.Handled = true;
                        }
                    }
                    return;

                default:
                    return;
            }
        }


        /// <summary>
        /// Event raised after a key has been processed on the textbox component.
        /// This is handled after the text is written into the component.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void tbNumeric_TextChanged(object sender, EventArgs e)
        {
            int TextBoxSelectionStartCopy = 0;
            bool hadDotBeforeCursor = false;

            // Empty text, a lone separator, or a lone minus when negatives are allowed, counts as
            // incomplete input and skips parsing. Only empty text resets NumericValue to null. The
            // other two keep the previous value.
            if (this.tbNumeric.Text.Equals(string.Empty) ||
                    this.tbNumeric.Text.Trim().Equals(this.DecimalSeperator) ||
                    (this.m_allowNegative && this.tbNumeric.Text.Trim().Equals("-")))
            {
                if (!this.tbNumeric.Text.Trim().Equals("-") && !this.tbNumeric.Text.Equals(string.Empty) && !this.tbNumeric.Text.Trim().Equals(this.DecimalSeperator))
                {
                    this.NumericValue = Convert.ToDecimal(this.tbNumeric.Text);
                }
                if (this.tbNumeric.Text.Equals(string.Empty))
                {
                    this.NumericValue = null;
                }
                return;
            }

            // A SelectionStart of -1 is also treated as a reason to stop processing.
            if (this.m_isNoChangeEvent || this.tbNumeric.SelectionStart == -1)
            {
                return;
            }

            this.m_isNoChangeEvent = true;

            // Whitespace-only text is blanked. The nested TextChanged this raises takes the
            // empty-text branch above.
            if (Convert.ToString(string.Empty).Equals(this.tbNumeric.Text.Trim()))
            {
                this.tbNumeric.Text = string.Empty;
            }


            // A leading group separator is removed before parsing.
            if (this.tbNumeric.Text.Substring(0, 1) == this.GroupSeperator)
            {
                this.tbNumeric.Text = this.tbNumeric.Text.Substring(1);
            }



            // Either records that the cursor sits directly before the separator, so it can be put
            // back before the separator later, or saves the cursor position to restore afterwards.
            if (this.m_scaleOnFocus != 0)
            {
                if (this.tbNumeric.SelectionStart == this.tbNumeric.Text.IndexOf(this.DecimalSeperator))
                {
                    hadDotBeforeCursor = true;
                }
                else
                {
                    TextBoxSelectionStartCopy = this.tbNumeric.SelectionStart;
                }
            }
            else
            {
                TextBoxSelectionStartCopy = this.tbNumeric.SelectionStart;
            }




            if (!this.m_allowNegative || !this.tbNumeric.Text.Trim().Equals("-"))
            {
                #region Robust parsing

                try
                {
                    string tempText = this.tbNumeric.Text;
                    decimal dialogValue;
                    NumberStyles style;
                    System.Globalization.CultureInfo culture;
                    dialogValue = 0;

                    // The style allows surrounding white space, a leading sign and a decimal
                    // point, but not group separators. Text such as 1,000 in a comma-grouping
                    // culture therefore fails and is reverted.
                    style = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;
                    culture = System.Globalization.CultureInfo.CurrentCulture;

                    bool parsingSuccess1 = true;
                    try
                    {
                        dialogValue = decimal.Parse(tempText, style, culture);
                    }
                    catch (Exception)
                    {
                        parsingSuccess1 = false;
                    }

                    if (parsingSuccess1 && dialogValue <= this.maximum && dialogValue >= this.minimum)
                    {
                        // recalculate cursor position
                        if (dialogValue.ToString().Length > this.tbNumeric.Text.Length)
                        {
                            // The number is re-shown as the decimal's own string when NumericValue
                            // changes, so the cursor is shifted by the length difference. For
                            // example, -.5 parses to -0.5, which is one character longer, so the
                            // cursor moves right by one.
                            TextBoxSelectionStartCopy++;
                        }
                        else if (dialogValue.ToString().Length < this.tbNumeric.Text.Length)
                        {
                            // When the rewritten string is shorter, as 05 becoming 5 is, the
                            // cursor moves left only if it sat before the separator or the
                            // previous value's string was longer than the current text.
                            if (hadDotBeforeCursor || this.m_internalValue.ToString().Length > this.tbNumeric.Text.Length)
                            {
                                TextBoxSelectionStartCopy--;
                            }
                        }

                        // Storing m_internalValue before NumericValue keeps the next cursor
                        // comparison based on this value. The NumericValue setter rewrites the box
                        // while the guard flag is set, so that rewrite is not reparsed.
                        this.m_internalValue = dialogValue;
                        this.NumericValue = dialogValue;

                    }
                    else
                    {
                        // Unparsable or out-of-range text is replaced by the last accepted value,
                        // or cleared if there is none, so the box never keeps a rejected number.
                        if (this.NumericValue != null)
                        {
                            this.tbNumeric.Text = this.NumericValue.ToString();
                        }
                        else
                        {
                            this.tbNumeric.Text = string.Empty;
                        }
                    }



                }
                catch
                {
                    if (this.NumericValue != null)
                    {
                        this.tbNumeric.Text = this.NumericValue.ToString();
                    }
                    else
                    {
                        this.tbNumeric.Text = string.Empty;
                    }
                }

                #endregion
            }

            // FormatNumber returns the box's text as it is, so each branch writes the current text
            // back while the guard flag is set.
            if (this.tbNumeric.Focused)
            {
                if (this.m_scaleOnFocus != 0)
                {
                    this.tbNumeric.Text = this.FormatNumber();
                }
                else
                {
                    if ((this.tbNumeric.Text.IndexOf('-') < 0))
                    {
                        this.tbNumeric.Text = this.FormatNumber();
                    }
                    else
                    {
                        if (this.tbNumeric.Text.Equals('-'))
                        {
                            this.tbNumeric.Text = "";
                        }
                        else
                        {
                            this.tbNumeric.Text = this.FormatNumber();
                        }
                    }
                }
            }
            else
            {
                if (this.m_scaleOnLostFocus != 0)
                {
                    this.tbNumeric.Text = this.FormatNumber();
                }
                else
                {

                    if ((this.tbNumeric.Text.IndexOf('-') < 0))
                    {
                        this.tbNumeric.Text = this.FormatNumber();
                    }
                    else
                    {
                        if (this.tbNumeric.Text.Equals('-'))
                        {
                            this.tbNumeric.Text = "";
                        }
                        else
                        {
                            this.tbNumeric.Text = this.FormatNumber();
                        }
                    }
                }
            }

            // Puts the cursor back after the rewrites. It goes before the separator's new position
            // if the cursor was there, or to the saved position otherwise. With an on-focus scale
            // of 0, the position is clamped at 0.
            if (this.m_scaleOnFocus != 0)
            {
                if (hadDotBeforeCursor)
                {
                    int newdotpos = this.tbNumeric.Text.IndexOf(this.DecimalSeperator);
                    if (newdotpos > -1)
                    {
                        this.tbNumeric.SelectionStart = newdotpos;
                    }
                }
                else
                {
                    if (TextBoxSelectionStartCopy > -1)
                    {
                        this.tbNumeric.SelectionStart = TextBoxSelectionStartCopy;
                    }
                }
            }
            else
            {
                this.tbNumeric.SelectionStart = Math.Max(0, TextBoxSelectionStartCopy);
            }

            // Clears the guard so the next user edit is processed again.
            this.m_isNoChangeEvent = false;
        }

        /// <summary>
        /// Event raised when the component receives input focus.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void tbNumeric_GotFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Event raised when the component loses focus.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void tbNumeric_LostFocus(object sender, EventArgs e)
        {
            // Set so that the text written back below does not go through TextChanged parsing
            // again. Every exit path clears it.
            this.m_isNoChangeEvent = true;

            if (this.tbNumeric.Text.Length > 0)
            {
                bool parsingSuccess = true;
                try
                {
                    // Uses decimal.Parse with the default style and current culture. On success
                    // only m_internalValue is updated; NumericValue is left as it is.
                    decimal.Parse(this.tbNumeric.Text);
                }

                catch (Exception)
                {
                    parsingSuccess = false;
                }

                if (parsingSuccess)
                {
                    this.m_internalValue = Convert.ToDecimal(this.tbNumeric.Text);
                }
                else
                {
                    // Unparsable or empty text is left untouched when focus is lost.
                    this.m_isNoChangeEvent = false;
                    return;
                }
            }
            else
            {
                this.m_isNoChangeEvent = false;
                return;
            }


            // FormatNumber returns the text unchanged, so no scale formatting is applied here.
            if (this.m_scaleOnLostFocus != 0)
            {
                this.tbNumeric.Text = this.FormatNumber();
            }
            else
            {
                if ((this.tbNumeric.Text.IndexOf('-') < 0))
                {
                    this.tbNumeric.Text = this.FormatNumber();
                }
                else
                {
                    if (this.tbNumeric.Text == "-")
                    {
                        this.tbNumeric.Text = "";
                    }
                    else
                    {
                        this.tbNumeric.Text = this.FormatNumber();
                    }
                }
            }

            this.m_isNoChangeEvent = false;
        }

        /// <summary>
        /// Formats the text according the seperators. Does NOT format according to current culture.
        /// </summary>
        /// <returns>string</returns>
        protected string FormatNumber()
        {
            // Copies the box's current text without change. Neither separators nor either scale
            // setting affect the result.
            StringBuilder result = new StringBuilder();
            result.Append(this.tbNumeric.Text);

            return result.ToString();
        }

        /// <summary>
        /// Gets or sets the miminum value that the control can hold.
        /// </summary>
        public decimal Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                // Neither bound is checked against the other or against the current value. A new
                // bound takes effect on the next keystroke, paste or text change.
                this.minimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum value that the control can hold.
        /// </summary>
        public decimal Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                this.maximum = value;
            }
        }

        /// <summary>
        /// Eavent raised when a user changes validation
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">CancelEventHandler</param>
        private void tbNumeric_Validating(object sender, CancelEventArgs e)
        {
        }

        protected void OnNumericValueChanged(EventArgs e)
        {
            // The null check avoids a NullReferenceException when no handler is attached.
            if (NumericValueChanged != null)
            {
                NumericValueChanged(this, e);
            }
        }

        /// <summary>
        /// Gets or sets the text (value) in the control. This property retrieves the current value.
        /// If the control has focus, i.e. the user is editing the value, the (formatting according to the
        /// scale property) is NOT applied to the string.
        /// </summary>        
        public override string Text
        {
            get
            {
                // Reports the stored decimal, not the box's text. While the user is typing partial
                // input such as a lone minus, Text still returns the last accepted value.
                if (m_currentNumericValue.HasValue)
                {
                    return m_currentNumericValue.ToString();
                }
                return String.Empty;
            }
            set
            {
                try
                {
                    // Writing the box first raises TextChanged. The value is then converted with
                    // Convert.ToDecimal in the current culture. If conversion fails, for example
                    // for abc, the box is cleared and the value set to null. Minimum and Maximum
                    // are not applied here.
                    this.tbNumeric.Text = Convert.ToString(value);
                    this.m_currentNumericValue = Convert.ToDecimal(value);
                    this.OnNumericValueChanged(new EventArgs());
                }
                catch
                {
                    this.tbNumeric.Text = string.Empty;
                    this.m_currentNumericValue = null;
                    this.OnNumericValueChanged(new EventArgs());
                }
            }
        }
        #endregion // Events

        #region Component designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The inner TextBox whose text and events every handler in this control works on.
        /// </summary>
        private System.Windows.Forms.TextBox tbNumeric;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here. Child controls such as tbNumeric are
            // disposed by the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initilalize the form
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumericTexBox));
            this.tbNumeric = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tbNumeric
            // 
            resources.ApplyResources(this.tbNumeric, "tbNumeric");
            this.tbNumeric.Name = "tbNumeric";
            this.tbNumeric.Validating += new System.ComponentModel.CancelEventHandler(this.tbNumeric_Validating);
            // 
            // NumericTexBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.tbNumeric);
            this.Name = "NumericTexBox";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion // Component designer generated code
    }
}
