/*
 * Titled container control: a read-only text box and an icon label form a title bar above a body
 * area. The caption, body control and icon can each be set directly or supplied by a delegate.
 * Outside the designer, a 100 ms timer started on Load re-reads all three. It pushes the caption
 * into the text box and swaps the body control or icon only when they change. Changes are detected
 * with Caching, which keeps its state in the storage table under the keys "Control" and "Icon".
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Collections;
using TorteBex.Library;
using System.ComponentModel;

namespace PrilaNo.Gui
{
    public class NamedPanel : UserControl
    {
        #region Переменные
        /// <summary>
        /// Public field backing Caption; while it is null the GetCaption delegate supplies the
        /// caption.
        /// </summary>
        public string _Caption;
        private Image _TitleIcon;
        private TextBox Caption_Label;
        private Container components;
        private Control control;
        /// <summary>
        /// Holds the last seen body control and icon for Caching between timer ticks.
        /// </summary>
        private Hashtable storage = new Hashtable();
        private Timer timer = new Timer();
        public CaptionDelegate GetCaption;
        public ControlDelegate GetControl;
        public ImageDelegate GetIcon;
        private Panel mainPanel;
        private Label titleIcon;
        private Panel titlePanel;
        #endregion

        public NamedPanel()
        {
            InitializeComponent();
            // Goes through the setter so the icon label gets the same background as the caption
            // box. It also copies the designer's icon image into TitleIcon.
            TitleBackColor = Caption_Label.BackColor;
            TitleIcon = titleIcon.Image;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The polling timer ends with the panel.
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainPanel = new System.Windows.Forms.Panel();
            this.titlePanel = new System.Windows.Forms.Panel();
            this.Caption_Label = new System.Windows.Forms.TextBox();
            this.titleIcon = new System.Windows.Forms.Label();
            this.mainPanel.SuspendLayout();
            this.titlePanel.SuspendLayout();
            this.SuspendLayout();
            this.mainPanel.Controls.Add(this.titlePanel);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(312, 316);
            this.mainPanel.TabIndex = 0;
            this.titlePanel.Controls.Add(this.Caption_Label);
            this.titlePanel.Controls.Add(this.titleIcon);
            this.titlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.titlePanel.Location = new System.Drawing.Point(0, 0);
            this.titlePanel.Name = "titlePanel";
            this.titlePanel.Size = new System.Drawing.Size(312, 22);
            this.titlePanel.TabIndex = 1;
            this.Caption_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Caption_Label.Location = new System.Drawing.Point(20, 0);
            this.Caption_Label.Name = "Caption_Label";
            this.Caption_Label.ReadOnly = true;
            this.Caption_Label.Size = new System.Drawing.Size(292, 20);
            this.Caption_Label.TabIndex = 2;
            this.Caption_Label.TabStop = false;
            this.Caption_Label.Text = "";
            this.titleIcon.BackColor = System.Drawing.Color.SlateBlue;
            this.titleIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.titleIcon.Location = new System.Drawing.Point(0, 0);
            this.titleIcon.Name = "titleIcon";
            this.titleIcon.Size = new System.Drawing.Size(20, 22);
            this.titleIcon.TabIndex = 2;
            this.Controls.Add(this.mainPanel);
            this.Name = "NamedPanel";
            this.Size = new System.Drawing.Size(312, 316);
            this.Load += new System.EventHandler(this.NamedPanel_Load);
            this.mainPanel.ResumeLayout(false);
            this.titlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void NamedPanel_Load(object sender, EventArgs e)
        {
            // The timer runs only at run time, so the designer never calls the delegates or
            // reparents controls.
            if (!DesignMode)
            {
                timer.Tick += new EventHandler(this.TimerTicks);
                timer.Interval = 100;
                timer.Start();
            }
        }

        private void TimerTicks(object sender, EventArgs e)
        {
            // Prefixes a space as padding. Comparing before assigning avoids resetting the text
            // box on every tick.
            string txt = " " + Caption;
            if (Caption_Label.Text != txt)
            {
                Caption_Label.Text = txt;
            }
            using (Caching cch = new Caching(storage, Control, "Control"))
            {
                if (cch.IsChanged)
                {
                    if (cch.OldValue != null)
                    {
                        // The previous body control is detached before the new one is added, so
                        // only one body control is hosted at a time.
                        mainPanel.Controls.Remove((Control) cch.OldValue);
                    }
                    Control ctl = (Control)cch.NewValue;
                    if (ctl != null)
                    {
                        using (new SuspendLayouting(mainPanel))
                        {

                            mainPanel.Controls.Add(ctl);
                            // Docked controls lay out in reverse z-order. Bringing the body to the
                            // front makes it fill only the space left below the top-docked title
                            // panel.
                            ctl.BringToFront();
                            ctl.Dock = DockStyle.Fill;
                        }
                    }
                }
            }
            using (Caching cch = new Caching(storage, TitleIcon, "Icon"))
            {
                if (cch.IsChanged)
                {
                    // A null icon hides the label and sets its width to 0, so the caption takes
                    // the whole title bar. An image gets a width of its own width plus 4 px.
                    titleIcon.Visible = (cch.NewValue != null);
                    titleIcon.Image = (Image) cch.NewValue;
                    if (cch.NewValue != null)
                    {
                        titleIcon.Width = titleIcon.Image.Width + 4;
                    }
                    else
                    {
                        titleIcon.Width = 0;
                    }
                }
            }
        }

        /// <summary>
        /// A set value always wins. The delegate is consulted on every get while the field is null,
        /// which means every timer tick.
        /// </summary>
        public string Caption
        {
            get
            {
                if (_Caption == null && GetCaption != null)
                {
                    return GetCaption();
                }
                return _Caption;
            }
            set
            {
                this._Caption = value;
            }
        }

        /// <summary>
        /// Same precedence as Caption: an assigned control overrides GetControl.
        /// </summary>
        public Control Control
        {
            get
            {
                if (control == null && GetControl != null)
                {
                    return GetControl();
                }
                return control;
            }
            set
            {
                control = value;
            }
        }

        public Color TitleBackColor
        {
            get
            {
                return Caption_Label.BackColor;
            }
            set
            {
                Caption_Label.BackColor = value;
                titleIcon.BackColor = value;
            }
        }

        public Font TitleFont
        {
            get
            {
                return Caption_Label.Font;
            }
            set
            {
                // Null is ignored, so the caption keeps its current font.
                if (value != null) Caption_Label.Font = value;
            }
        }

        public Color TitleForeColor
        {
            get
            {
                return Caption_Label.ForeColor;
            }
            set
            {
                Caption_Label.ForeColor = value;
            }
        }

        /// <summary>
        /// Same precedence as Caption: an assigned image overrides GetIcon.
        /// </summary>
        public Image TitleIcon
        {
            get
            {
                if (_TitleIcon == null && GetIcon != null)
                {
                    return GetIcon();
                }
                return _TitleIcon;
            }
            set
            {
                _TitleIcon = value;
            }
        }
    }
}
