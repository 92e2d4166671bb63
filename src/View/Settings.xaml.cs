/*
 * Code-behind for a settings panel that sets its own opacity from its rendered height each time
 * its size changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : UserControl
    {
        public Settings()
        {
            SizeChanged += new SizeChangedEventHandler(Settings_SizeChanged);

            InitializeComponent();
        }

        private void Settings_SizeChanged(object sender, EventArgs e)
        {
            var ctrl = sender as UserControl;
            // Opacity rises linearly with height: 0 px gives 0.6, 200 px gives 0.8, and 400 px
            // gives 1.0.
            ctrl.Opacity = 0.6 + 0.4 * (
                ctrl.ActualHeight / 400.0);
        }
    }
}
