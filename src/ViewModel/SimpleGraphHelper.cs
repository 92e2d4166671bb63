namespace Cascade.ViewModel
{
    /// <summary>
    /// Settings for a dialog showing one pulse graph. Only GraphViewModel and DisplayVoltage call
    /// DataChanged, so set Name and Color before those to have them picked up.
    /// </summary>
    public class SimpleGraphHelper : DialogViewModel
    {
        string header;
        PulseGraphViewModel graphViewModel;
        bool displayVoltage;
        string color;

        public string Name 
        { 
            get => header;
            set => header = value;
        }

        public PulseGraphViewModel GraphViewModel 
        {
            get => graphViewModel;
            set 
            {
                graphViewModel = value;
                this.DataChanged();
            }
        }

        public bool DisplayVoltage 
        {
            get => displayVoltage;
            // Notifies even when the value is unchanged.
            set 
            {
                displayVoltage = value;
                this.DataChanged();
            }
        }

        public string Color 
        {
            get => color;
            set => color = value;
        }

        // The name some dialogs use for GraphViewModel.
        public PulseGraphViewModel PulseGraphViewModel
        {
            get => GraphViewModel;
            set => GraphViewModel = value;
        }

        public System.Windows.Threading.Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// Tells the view every property may have changed.
        /// </summary>
        private void DataChanged() => this.OnPropertyChanged("");
    }
}
