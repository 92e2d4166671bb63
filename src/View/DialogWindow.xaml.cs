/*
 * Connects a window to a DialogViewModel and fits the window's size limits to its hosted content.
 * When the data context becomes a DialogViewModel, the window subscribes to its CloseRequested
 * event and closes itself when the event fires. On closing, the window asks CanClose and either
 * cancels the close or reports it through DialogClosed. On the first size change, it copies the
 * first UserControl's min and max size into the window's limits, then switches to manual sizing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cascade.ViewModel;

namespace Cascade.View
{
    public partial class DialogWindow : Window
    {
        public DialogWindow()
        {
            InitializeComponent();
            this.DataContextChanged += OnDataContextChanged;
            this.SizeChanged += OnUserControlSizeChanged;
        }

        private void OnUserControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var control = GetChildOfType<UserControl>(this);
            var check = control != null;

            if (!check)
                return;

            // The window's chrome is its actual size minus the control's actual size, so each
            // limit adds that chrome to the control's limit; for example, a window 400 tall
            // holding a control 360 tall with MinHeight 200 gets MinHeight 240.
            this.MinHeight = this.ActualHeight - control.ActualHeight +
                             control.MinHeight;

            this.MaxHeight = this.ActualHeight - control.ActualHeight +
                             control.MaxHeight;

            this.MinWidth = this.ActualWidth - control.ActualWidth +
                            control.MinWidth;

            this.MaxWidth = this.ActualWidth - control.ActualWidth +
                            control.MaxWidth;

            // The window now keeps its current size, and clearing the control's fixed Height and
            // Width lets it stretch when the user resizes the window.
            this.SizeToContent = SizeToContent.Manual;

            control.ClearValue(HeightProperty);
            control.ClearValue(WidthProperty);
            // Unsubscribing makes the limits come from the first layout only.
            this.SizeChanged -= OnUserControlSizeChanged;
        }

        /// <summary>
        /// Searches depth-first in child order and returns the first match, or null if there is
        /// none; initObject itself is never tested.
        /// </summary>
        private T GetChildOfType<T>(DependencyObject initObject) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(initObject); i++)
            {
                var localProperty = VisualTreeHelper.GetChild(initObject, i);
                var check = localProperty as T;
                if (check != null)
                    return check;

                var result = GetChildOfType<T>(localProperty);
                if (result != null)
                    return result;
            }

            return null;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var context = e.NewValue as DialogViewModel;

            if (context != null)
                context.CloseRequested += OnCloseRequested;
        }
        
        /// <summary>
        /// DialogClosed runs only when the close is allowed to go ahead.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            var modelVariable = this.DataContext as DialogViewModel;

            if (modelVariable != null)
                if (!modelVariable.CanClose())
                    e.Cancel = true;
                else
                    modelVariable.DialogClosed();
        }

        private void OnCloseRequested(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
