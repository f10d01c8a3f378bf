using System.Windows.Forms;


namespace PrilaNo.Gui
{
    ///<summary>
    /// Обеспечивает правильное расположение формы, содержащей спитер, в случае, когда контроль занимает разные доли изначальной ширины
    /// родительской формы
    /// Работает только, если: закрепленная панель сплиттерра находится слева
    /// </summary>
    public class SplitterRatioPositioning
    {
        /// <summary>
        /// Control width as a fraction of form width, e.g. 200 / 800 = 0.25.
        /// </summary>
        double panelRatio;
        Form form;
        Control control;

        public SplitterRatioPositioning (Form form, Control control)
        {
            this.form=form;
            this.control=control;
            CalcRatio();
        }

        /// <summary>
        /// Call again after the user moves the splitter, otherwise the old ratio is restored.
        /// </summary>
        public void CalcRatio()
        {
            panelRatio=(double)control.Width/(double)form.Width;
        }
        public void RestorySplitter()
        {
            // Width is truncated, e.g. 0.25 * 1001 gives 250.
            control.Width=(int) (panelRatio*form.Width);
        }
        public double Ratio
        {
            get
            {
                return panelRatio;
            }
        }

    }
}
