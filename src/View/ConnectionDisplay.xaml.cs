/*
 * A WPF user control that shows the state of one connection. Changing State or Port runs a shared
 * callback that picks a background brush and sends a status message to the shared DisplayHandler.
 * BackColor is a plain property that raises PropertyChanged, and the constructor points the inner
 * root's DataContext at the control so its XAML can bind to all of these properties.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cascade.Model.DeviceCommunication;
using Cascade.ViewModel;

namespace Cascade.View
{
    public partial class ConnectionDisplay : UserControl, INotifyPropertyChanged
    {
        private SolidColorBrush _backColor;

        public static readonly DependencyProperty IdenificatorTextProperty = DependencyProperty.Register("IdenificatorText", typeof(string), typeof(ConnectionDisplay));
        public string IdenificatorText
        {
            get { return (string)GetValue(IdenificatorTextProperty); }
            set { SetValue(IdenificatorTextProperty, value); }
        }

        /// <summary>
        /// Defaults to DISCONNECTED. WPF calls the callback only on a real value change, so the
        /// default alone sends no message.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(ConnectionStateEnum), typeof(ConnectionDisplay), new PropertyMetadata(ConnectionStateEnum.DISCONNECTED, BoundPropertyStateChanged));
        public ConnectionStateEnum State
        {
            get { return (ConnectionStateEnum)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Shares the State callback, so changing the port re-reports the current state with the
        /// new port name.
        /// </summary>
        public static readonly DependencyProperty PortProperty = DependencyProperty.Register("Port", typeof(string), typeof(ConnectionDisplay), new PropertyMetadata("None", BoundPropertyStateChanged));
        public string Port
        {
            get { return (string)GetValue(PortProperty); }
            set { SetValue(PortProperty, value); }
        }

        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(string), typeof(ConnectionDisplay));
        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            // Copying the handler to a local keeps a subscriber that leaves between the null check
            // and the call from causing a null reference.
            var handler = PropertyChanged;
            if (handler == null) return;
            handler(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Not a dependency property, so bindings see changes only through PropertyChanged raised
        /// in the setter.
        /// </summary>
        public SolidColorBrush BackColor
        {
            get { return _backColor; }
            set { _backColor = value; OnPropertyChanged(nameof(this.BackColor)); }
        }

        private void UpdateDisplayText()
        {
            string message = "";

            // A state outside these three cases leaves the message empty and BackColor unchanged,
            // but the message is still sent below.
            switch (State)
            {
                case ConnectionStateEnum.DISCONNECTED:
                    message = Resource.TXT_DISCONNECTED;
                    this.BackColor = new SolidColorBrush(Colors.White);
                    break;
                case ConnectionStateEnum.CONNECTED:
                    message = Resource.TXT_CONNECTED;
                    this.BackColor = new SolidColorBrush(Colors.LightGreen);
                    break;
                case ConnectionStateEnum.CONNECTING:
                    message = Resource.TXT_CONNECTING;
                    this.BackColor = new SolidColorBrush(Colors.LightBlue);
                    break;
            }

            DisplayHandler.Instance.Message(new DisplayEventArgs(message, Resource.TXT_ARM_INTERFACE, (string)GetValue(PortProperty), Resource.TXT_SUCCESS));
        }

        private static void BoundPropertyStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs dpEventArgs)
        {
            ConnectionDisplay cd = (ConnectionDisplay)sender;
            cd.UpdateDisplayText();
        }

        public ConnectionDisplay()
        {
            InitializeComponent();
            // Setting the DataContext on connectionRoot rather than on the control keeps the
            // DataContext the parent gives it, so the parent's bindings to State and Port still
            // resolve.
            connectionRoot.DataContext = this;
        }
    }
}
