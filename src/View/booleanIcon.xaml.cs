using System;

namespace Cascade.View
{
    public class booleanIcon : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public static readonly System.Windows.DependencyProperty booleanvalueProperty = System.Windows.DependencyProperty.Register("booleanvalue", typeof(bool), typeof(booleanIcon), new System.Windows.PropertyMetadata(false));

        internal System.Windows.Shapes.Rectangle booleanIconControl;
        
        public bool booleanvalue
        {
            get { 
                    return (bool)(this.GetValue(booleanvalueProperty)); }
            set { this.SetValue(booleanvalueProperty, value); }
        }


        public booleanIcon()
        {
            InitializeComponent();
            this.DataContext = this;

        }

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Cascade;component/view/uc/booleanicon.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
           
            switch (connectionId)
            {
                case 1:
                    this.booleanIconControl = ((System.Windows.Shapes.Rectangle)(target));
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
