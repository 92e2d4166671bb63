/*
 * A WPF user control that shows a tank's identifier, a value with its unit, a status, a background
 * brush and a font size, all held in dependency properties. Text, TankStatus and Unit share one
 * change callback that raises PropertyChanged for the computed DisplayText, so XAML bound to
 * DisplayText refreshes when those values change. The constructor makes the control itself the
 * data source of its inner root element.
 */
namespace Cascade.View
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    
    
    /// <summary>
    /// Interaction logic for TankInfoScreen.xaml
    /// </summary>
    public partial class TankInfoScreen : System.Windows.Controls.UserControl, INotifyPropertyChanged {
        
        /// <summary>
        /// Registered without metadata, so its default is null and changing it raises no
        /// DisplayText notification; the same holds for BackColor and ScreenFontSize, whose default
        /// is 0.0.
        /// </summary>
        public static readonly DependencyProperty IdenificatorTextProperty = DependencyProperty.Register("IdenificatorText", typeof(string), typeof(TankInfoScreen));
        
        /// <summary>
        /// Text, TankStatus and Unit all use OnPropertyChangedCallback; TankStatus triggers it too,
        /// although DisplayText does not read TankStatus.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TankInfoScreen), new PropertyMetadata(new PropertyChangedCallback(TankInfoScreen.OnPropertyChangedCallback)));
        
        public static readonly DependencyProperty TankStatusProperty = DependencyProperty.Register("TankStatus", typeof(Cascade.Model.DeviceCommunication.TemperatureStatusEnum), typeof(TankInfoScreen), new PropertyMetadata(new PropertyChangedCallback(TankInfoScreen.OnPropertyChangedCallback)));
        
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(TankInfoScreen), new PropertyMetadata(new PropertyChangedCallback(TankInfoScreen.OnPropertyChangedCallback)));
        
        public static readonly DependencyProperty BackColorProperty = DependencyProperty.Register("BackColor", typeof(System.Windows.Media.SolidColorBrush), typeof(TankInfoScreen));
        
        public static readonly DependencyProperty ScreenFontSizeProperty = DependencyProperty.Register("ScreenFontSize", typeof(double), typeof(TankInfoScreen));
        
        public System.Windows.Media.SolidColorBrush BackColor {
            get {
                return ((System.Windows.Media.SolidColorBrush)(this.GetValue(BackColorProperty)));
            }
            set {
            }
        }
        
        public double ScreenFontSize {
            get {
                return ((double)(this.GetValue(ScreenFontSizeProperty)));
            }
            set {
            }
        }
        
        public string IdenificatorText {
            get {
                return ((string)(this.GetValue(IdenificatorTextProperty)));
            }
            set {
            }
        }
        
        public string Text {
            get {
                return ((string)(this.GetValue(TextProperty)));
            }
            set {
            }
        }
        
        /// <summary>
        /// Joins Text and Unit with a space, for example Text "42" and Unit "bar" give "42 bar";
        /// null parts format as empty, so both null give a single space. It is a plain property, so
        /// WPF sees its changes only through PropertyChanged.
        /// </summary>
        public string DisplayText {
            get {
                return $"{((string)(this.GetValue(TextProperty)))} {((string)(this.GetValue(UnitProperty)))}";
            }
        }
        
        public string Unit {
            get {
                return ((string)(this.GetValue(UnitProperty)));
            }
            set {
            }
        }
        
        public Cascade.Model.DeviceCommunication.TemperatureStatusEnum TankStatus {
            get {
                return ((Cascade.Model.DeviceCommunication.TemperatureStatusEnum)(this.GetValue(TankStatusProperty)));
            }
            set {
            }
        }
        
        private static void OnPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // The cast holds because this callback is registered only on properties owned by
            // TankInfoScreen.
            TankInfoScreen senderSelf = ((TankInfoScreen)(d));
            senderSelf.OnPropertyChanged("DisplayText");
            senderSelf.OnPropertyChanged("DisplayText");
        }
        
        /// <summary>
        /// PropertyChanged event (<see cref="T:System.ComponentModel.PropertyChangedEventHandler"/>)
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Property that was changed</param> 
        protected virtual void OnPropertyChanged(string propertyName) {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate even if a subscriber detaches in between.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if ((handler == null)) {
                return;
            }
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public TankInfoScreen()
        {
            // Must run first, because it assigns tankinfoscreenRoot from the XAML.
            InitializeComponent();
            // Setting DataContext on the inner root instead of the control leaves the control's
            // own DataContext inherited from its parent, so bindings placed on this control from
            // outside still resolve against the parent's data.
            tankinfoscreenRoot.DataContext = this;
        }
    }
}
