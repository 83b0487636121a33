/*
 * Composite control that pairs a TextBox with optional required, data-type and range validators.
 * The child controls exist from construction, so the forwarding properties such as Text, MaxLength
 * or MinValue can be set at any time. CreateChildControls decides which validators are added,
 * using the Use flags, Type, ValidationGroup, ValidatorText and ID as they stand when it runs.
 * Those settings must therefore be in place before it runs.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ValteMex.Orion.Web.UI
{
    [Bindable(true)]
	[ToolboxData("<{0}:ValidatedTextBox Id=\"ValidatedTextBox\" runat=\"server\"></{0}:ValidatedTextBox>")]
    [DefaultBindingProperty("Text"), PersistChildren(false), ParseChildren(typeof(Control))]
    public class ValidatedTextBox : CompositeControl
    {
        public ValidatedTextBox()
        {
            // The markup each validator shows in place of its ErrorMessage; ErrorMessage remains
            // available for a validation summary.
            ValidatorText = "&nbsp;*";
        }

        public string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public int Columns
        {
            get { return textBox.Columns; }
            set { textBox.Columns = value; }
        }

        public int MaxLength
        {
            get { return textBox.MaxLength; }
            set { textBox.MaxLength = value; }
        }

        /// <summary>
        /// The range bounds are strings; the range validator compares them as Integer or Double
        /// depending on Type.
        /// </summary>
        public string MinValue
        {
            get { return rangeValidator.MinimumValue; }
            set { rangeValidator.MinimumValue = value; }
        }

        public string MaxValue
        {
            get { return rangeValidator.MaximumValue; }
            set { rangeValidator.MaximumValue = value; }
        }

        public string RequiredValidatorMessage
        {
            get { return requiredValidator.ErrorMessage; }
            set { requiredValidator.ErrorMessage = value; }
        }

        public string TypeValidatorMessage
        {
            get { return typeValidator.ErrorMessage; }
            set { typeValidator.ErrorMessage = value; }
        }

        public string RangeValidatorMessage
        {
            get { return rangeValidator.ErrorMessage; }
            set { rangeValidator.ErrorMessage = value; }
        }

        public string ValidatorText { get; set; }

        public enum TextBoxType
        {
            Text,
            Integer,
            Double
        }

        /// <summary>
        /// Only Integer and Double enable the type and range validators; with Text, those flags
        /// have no effect.
        /// </summary>
        public TextBoxType Type { get; set; }

        public bool UseRequiredValidator { get; set; }

        public bool UseTypeValidator { get; set; }

        public bool UseRangeValidator { get; set; }

        public string ValidationGroup { get; set; }

        /// <summary>
        /// Kept in view state so it survives postbacks; an unset value reads as the empty string.
        /// </summary>
        public string CustomStringValue
        {
            get
            {
                object o = this.ViewState["CustomStringValue"];
                if (o == null)
                    return string.Empty;
                else
                    return (string)o;
            }
            set
            {
                this.ViewState["CustomStringValue"] = value;
            }
        }

        /// <summary>
        /// Created with the control rather than in CreateChildControls, so the forwarding
        /// properties work before the child tree is built.
        /// </summary>
        TextBox textBox = new TextBox();
        RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
        CompareValidator typeValidator = new CompareValidator();
        RangeValidator rangeValidator = new RangeValidator();

        protected override void RecreateChildControls()
        {
            base.RecreateChildControls();
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            // Child IDs are derived from this control's ID; for example, ID "Port" gives
            // "Port_textBox". The validators point at the text box through that ID.
            textBox.ID = this.ID + "_textBox";
            textBox.ValidationGroup = ValidationGroup;
            Controls.Add(textBox);

            if (UseRequiredValidator)
            {
                requiredValidator.ID = this.ID + "_requireValidator";
                requiredValidator.ControlToValidate = textBox.ID;
                requiredValidator.Text = ValidatorText;
                // Dynamic display takes no layout space until the validator shows its text.
                requiredValidator.Display = ValidatorDisplay.Dynamic;
                requiredValidator.ValidationGroup = ValidationGroup;

                Controls.Add(requiredValidator);
            }

            if (UseTypeValidator)
            {
                if (this.Type == TextBoxType.Integer || this.Type == TextBoxType.Double)
                {
                    typeValidator.ID = this.ID + "_typeValidator";
                    typeValidator.ControlToValidate = textBox.ID;
                    // DataTypeCheck only checks that the text converts to the chosen type and
                    // compares against no other value.
                    typeValidator.Operator = ValidationCompareOperator.DataTypeCheck;
                    typeValidator.Text = ValidatorText;
                    typeValidator.Display = ValidatorDisplay.Dynamic;
                    typeValidator.ValidationGroup = ValidationGroup;
                    typeValidator.Type = this.Type == TextBoxType.Integer ? ValidationDataType.Integer : ValidationDataType.Double;

                    Controls.Add(typeValidator);
                }
            }

            if (UseRangeValidator)
            {
                if (this.Type == TextBoxType.Integer || this.Type == TextBoxType.Double)
                {
                    rangeValidator.ID = this.ID + "_rangeValidator";
                    rangeValidator.ControlToValidate = textBox.ID;
                    rangeValidator.Text = ValidatorText;
                    rangeValidator.Display = ValidatorDisplay.Dynamic;
                    rangeValidator.ValidationGroup = ValidationGroup;
                    // Type is Integer or Double here, so Double maps to Double and the other case
                    // to Integer.
                    rangeValidator.Type = this.Type == TextBoxType.Double ? ValidationDataType.Double : ValidationDataType.Integer;

                    Controls.Add(rangeValidator);
                }
            }
        }
    }
}
