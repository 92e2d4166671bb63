using System.ComponentModel;

namespace Cascade.Model
{
    /// <summary>
    /// The owner of the test bench as printed on reports: one row of the Owner table, plus the
    /// report logo.
    /// </summary>
    public class Owner : INotifyPropertyChanged
    {
        private long? id;
        private string name;
        private string editor;
        private string company;
        private string department;
        private string logoPath;

        public event PropertyChangedEventHandler PropertyChanged;

        public long? Id { get { return id; } set { id = value; OnPropertyChanged(nameof(Id)); } }
        public string Name { get { return name; } set { name = value; OnPropertyChanged(nameof(Name)); } }
        public string Editor { get { return editor; } set { editor = value; OnPropertyChanged(nameof(Editor)); } }
        public string Company { get { return company; } set { company = value; OnPropertyChanged(nameof(Company)); } }
        public string Department { get { return department; } set { department = value; OnPropertyChanged(nameof(Department)); } }
        public string LogoPath { get { return logoPath; } set { logoPath = value; OnPropertyChanged(nameof(LogoPath)); } }
        public string IxdalinMysqlDatabaseCurrentDataNow { get; set; }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
