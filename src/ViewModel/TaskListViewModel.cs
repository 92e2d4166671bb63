using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Cascade.ViewModel
{
    public class TaskListViewModel : DialogViewModel
    {
        private Cascade.Model.Root dev;

        public ICommand CloseCommand { get; set; } = null;


        public List<Cascade.Model.DeviceCommunication.TaskListTask> AllTasks
        {
            get
            {
                // A copy of the device's list, so the view shows it anew on each change
                // notification below (the same list again would not be read again).
                return (this.dev.TaskList?.ToList());
            }
        }


        public TaskListViewModel(Cascade.Model.Root dev)
        {
            this.dev = dev;

            this.CloseCommand = new RelayCommand(o => this.Close());
            // Removing before adding keeps exactly one subscription from this instance, so a
            // change never raises AllTasks twice.
            this.dev.TaskListChanged -= Dev_TaskListChanged;
            this.dev.TaskListChanged += Dev_TaskListChanged;
        }

        private void Dev_TaskListChanged(object sender, EventArgs e)
        {
            // The list is replaced or edited on the device, so the binding must be told to re-read
            // AllTasks.
            this.RaisePropertyChanged("AllTasks");
        }
    }
}
