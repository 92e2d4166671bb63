namespace Cascade.ViewModel
{
    /// <summary>
    /// A gauge's reading and setpoint as the CR module's status refresh sets them.
    /// </summary>
    public class GaugeViewModel : ViewModel
    {
        private double value;
        private double setpoint;

        public double Value
        {
            get => value;
            set { this.value = value; NotifyPropertyChanged(); }
        }

        public double Setpoint
        {
            get => setpoint;
            set { setpoint = value; NotifyPropertyChanged(); }
        }
    }
}
