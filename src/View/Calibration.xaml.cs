namespace Cascade.View
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for Calibration.xaml
    /// </summary>
    public class Calibration : UserControl, IComponentConnector
    {
        private bool _contentLoaded;

        public Calibration() => this.InitializeComponent();

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            var resourceLocater = new Uri("/Cascade;component/view/calibration.xaml", UriKind.Relative);

#pragma warning disable 1634, 1691
            System.Windows.Application.LoadComponent(this, resourceLocater);
#pragma warning restore 1634, 1691
        }

        /// <summary>
        /// Connect
        /// </summary>
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            this._contentLoaded = true;
        }
    }
}
