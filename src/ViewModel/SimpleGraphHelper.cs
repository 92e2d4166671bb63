namespace Cascade.ViewModel
{
    /// <summary>
    /// Settings for a dialog showing one pulse graph. Only GraphViewModel and DisplayVoltage call
    /// DataChanged, so set Header and Color before those to have them picked up.
    /// </summary>
    public class SimpleGraphHelper : DialogViewModel
    {
        string header;
        PulseGraphViewModel graphViewModel;
        bool displayVoltage;
        string color;

        public string Header 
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
    }
}
