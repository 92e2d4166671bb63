namespace Cascade.View
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for DerivativeGraphContent.xaml
    /// </summary>
    public class DerivativeGraphContent : UserControl, IComponentConnector
    {
        internal Grid ContentGrid;

        private bool _contentLoaded;

        public DerivativeGraphContent() => this.InitializeComponent();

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

            var resourceLocater = new Uri("/Cascade;component/view/derivativegraphcontent.xaml", UriKind.Relative);

#pragma warning disable 1634, 1691
            System.Windows.Application.LoadComponent(this, resourceLocater);
#pragma warning restore 1634, 1691
        }

        /// <summary>
        /// _CreateDelegate
        /// </summary>
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate _CreateDelegate(Type delegateType, string handler)
        {
            var del = default(Delegate);

#pragma warning disable 1720
            del = Delegate.CreateDelegate(delegateType, this, handler);
#pragma warning restore 1720
            return del;
        }

        /// <summary>
        /// Connect
        /// </summary>
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.ContentGrid = (Grid)target;
                    return;
            }

            this._contentLoaded = true;
        }
    }
}
