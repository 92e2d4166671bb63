/*
 * Builds the main window, loads components through a file provider that is closed afterwards, and
 * routes view-model events to dialogs, layout and closing. Closing is cancelled, shutdown runs
 * asynchronously, and a flag admits the final Close.
 */
using Cascade.Model;
using Cascade.ViewModel;
using System;
using System.Windows;

namespace Cascade.View
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            ResourceLoader.Initialize();
            InitializeComponent();
            
            FileIOProvider fileIoProvider = new FileIOProvider();
            this.Closing += OnClosing;
            ViewModel.LoadComponents(fileIoProvider);
            ViewModel.NewDialog += Data_NewDataEvent;
            ViewModel.SizeChanged += OnSizeChanged;
            ViewModel.ShutDownMainWindow += (sender, e) => Close();
            // The provider is closed once LoadComponents returns, so it serves only the initial
            // load.
            fileIoProvider.Close();
        }

        private void Data_NewDataEvent(object sender, NewDialogEventArgs e)
        {
            NewDialog.CreateNewDialog(ViewModel, this, e);
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        /// <summary>
        /// Set only after shutdown completes, so the Close call inside OnClosing passes straight
        /// through instead of starting shutdown again.
        /// </summary>
        private bool isShutDown;

        /// <summary>
        /// A module that refuses keeps the window open. Otherwise the close waits for the database
        /// update and the disconnects, and then closes the window.
        /// </summary>
        private async void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (isShutDown) return;
            // Cancelled before any await, because WPF reads e.Cancel when the handler first
            // returns.
            e.Cancel = true;
            if (!ViewModel.CanShutdown)
            {
                return;
            }
            if (!ViewModel.IsDatabaseUpToDate)
            {
                await ViewModel.UpdateDatabaseAsync();
            }
            await ViewModel.ShutdownAsync();
            isShutDown = true;
            Close();
        }

        private void MenuItemEditConnectionSettings_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
