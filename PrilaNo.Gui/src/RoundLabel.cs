/*
 * Displays one property of a bound object, read through a PropertyDescriptor, in a label docked to
 * fill the control. A timer started on load polls the property and, when the read value differs
 * from the stored one, stores it and calls Refresh, which redraws the text through displayRound.
 * Values of type double, int or float go through RoundHlp.FixRound with the digit count, other
 * types show their ToString text, and a missing descriptor or value shows an empty label.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TorteBex.Library;

namespace PrilaNo.Gui
{
    public class RoundLabel : UserControl
    {
        /// <summary>
        /// Polling interval in milliseconds used by the parameterless constructor.
        /// </summary>
        public static readonly int defaultInterval = 437;
        public static readonly int defaultValuableDigigts = 3;
        object component;
        IContainer components;
        PropertyDescriptor descriptor;
        Label label;
        /// <summary>
        /// Last value read from the bound property, which displayRound shows for numeric types.
        /// </summary>
        object prevValue;
        Timer timer;
        int valuableDigits;

        public RoundLabel()
        {
            valuableDigits = defaultValuableDigigts;
            init(null, null, defaultInterval, defaultValuableDigigts);
        }

        public RoundLabel(PropertyDescriptor pDescriptor, object component, 
            int interval, int valuableDigits){

            // Set before init because SetDescriptorAndObject inside init already refreshes the
            // display before the passed digit count is stored.
            this.valuableDigits = defaultValuableDigigts;
            init(pDescriptor, component, interval, valuableDigits);
        }

        private void displayRound()
        {
            object val = prevValue;
            if (descriptor == null || val == null)
            {
                label.Text = "";
                return;
            }
            if (isRoundable(descriptor.PropertyType)) {
                if (val == null)
                {
                    label.Text = "";
                    return;
                }
                double dVal = getDoubleValue(prevValue);
                // The constructors store the digit count without the check that the ValuableDigits
                // setter makes, so a count of 0 or less falls back to 3 here.
                if (valuableDigits < 1) {
                    valuableDigits = defaultValuableDigigts;
                }
                label.Text = RoundHlp.FixRound(dVal, valuableDigits).ToString();
            }
            else{
                // Non-numeric types are read afresh from the component here rather than taken from
                // prevValue.
                label.Text = descriptor.GetValue(component).ToString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private double getDoubleValue(object val){
            return System.Convert.ToDouble(val);
        }

        private void init(PropertyDescriptor pDescriptor, object component,
            int interval, int valuableDigits)
        {
            InitializeComponent();

            SetDescriptorAndObject(pDescriptor, component);

            this.valuableDigits = valuableDigits;
            timer.Interval = interval;

            displayRound();
        }

        private void InitializeComponent()
        {
            components = new Container();
            label = new Label();
            timer = new Timer(components);
            SuspendLayout();

            label.Dock = DockStyle.Fill;
            label.Location = new Point(0, 0);
            label.Name = "label";
            label.Size = new Size(224, 120);
            label.TabIndex = 0;
            label.Text = "label1";
            label.TextAlign = ContentAlignment.MiddleLeft;

            timer.Tick += new EventHandler(timer_Tick);

            Controls.Add(label);
            Name = "RoundLabel";
            Size = new Size(224, 120);
            ResumeLayout(false);
        }

        private void initTimer(){
            // Polling runs only at run time, so in the designer no tick reads the bound property.
            if (!base.DesignMode)
            {
                timer.Start();
                Refresh();
            }
        }

        private bool isRoundable(Type t)
        {
            // Only these three exact types count, so decimal, long or nullable numbers take the
            // ToString path.
            if (t != typeof(double) && t != typeof(int) && t != typeof(float))
            {
                return false;
            }
            else
            {
                return true;
            }
        }   

        protected override void OnLoad(EventArgs e)
        {
            initTimer();
            base.OnLoad(e);
        }

        public override void Refresh(){
            displayRound();
            base.Refresh();
        }

        public void SetDescriptorAndObject(PropertyDescriptor pDescriptor, object component)
        {
            this.component = component;
            this.descriptor = pDescriptor;
            // Cleared first so a new binding never shows the previous binding's value. With a null
            // argument no refresh happens here.
            this.prevValue = null;

            if(descriptor != null && component != null){
                this.prevValue = pDescriptor.GetValue(component);
                Refresh();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (component != null)
            {
                object val = descriptor.GetValue(component);
                // The check is by object reference. When it differs, the new value is stored
                // before Refresh so displayRound shows it.
                if (this.prevValue != val)
                {
                    this.prevValue = val;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Forwards to the inner label, which covers the whole control because it is docked to
        /// fill.
        /// </summary>
        public Color BackColor
        {
            get { return label.BackColor; }
            set { label.BackColor = value; }
        }

        public BorderStyle BorderStyle
        {
            get { return label.BorderStyle; }
            set { label.BorderStyle = value; }
        }

        public int ChildHeight
        {
            get { return label.Height; }
        }

        public int ChildWidth
        {
            get { return label.Width; }
        }

        /// <summary>
        /// The setter rejects values below 1 but does not redraw, so the new count shows at the
        /// next Refresh.
        /// </summary>
        public int ValuableDigits
        {
            get { return valuableDigits; }
            set {
                if (value < 1) throw new ArgumentException("Value must be greater 0.");
                valuableDigits = value; 
            }
        }

    }
}
