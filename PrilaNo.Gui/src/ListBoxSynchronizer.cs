/*
 * Polling component, marked obsolete, that keeps a ListBox's DataSource in step with a value from
 * the Getter delegate. A timer created enabled at construction ticks every 389 ms. Each tick
 * fetches the value through FunctorHlp.Execute and compares it by reference with the list's Items
 * collection. When they differ, the value is assigned as DataSource. Errors on a tick are traced
 * and polling continues.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorteBex.Library;
using System.Diagnostics;

namespace PrilaNo.Gui
{
    [Obsolete("Используйте ListControlSynchronizer")]
    public class ListBoxSynchronizer : Component
    {
        private System.ComponentModel.IContainer components;
        [Browsable(false)]
        public Getter<object> Getter;
        [Browsable(false)]
        public ListBox ListBox;
        private System.Windows.Forms.Timer update_Timer;

        public ListBoxSynchronizer()
        {
            InitializeComponent();
		}
        public ListBoxSynchronizer(System.ComponentModel.IContainer container)
        {
            // Adding itself to the container lets the owning form dispose this component, and with
            // it the timer.
            container.Add(this);
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components owns the timer, so disposing it stops the polling.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.update_Timer = new System.Windows.Forms.Timer(this.components);
            // 
            // update_Timer
            // 
            this.update_Timer.Enabled = true;
            this.update_Timer.Interval = 389;
            this.update_Timer.Tick += new System.EventHandler(this.update_Timer_Tick);

        }
        #endregion

        private void update_Timer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                object ds = FunctorHlp.Execute(Getter);
                // Null ListBox means there is nothing to update yet; the tick is skipped without
                // error.
                if (ListBox!=null && ListBox.Items != ds)
                {
                    ListBox.DataSource = ds;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }
}
