/*
 * Holds the state of a dialog that picks a result and a channel for an injector. The caller passes
 * in the result choices and a channel count, and the view binds to both lists and both selections.
 * Setting the injector preselects the highest channel, so the channel list must already exist,
 * which the constructor ensures. Selection changes raise property-changed notifications by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Cascade.ViewModel
{
    public class TargetParametersDialogViewModel : InputDialogViewModel
    {

        private Cascade.Model.Testplans.CrInjector _injector;
        public Cascade.Model.Testplans.CrInjector injector
        {
            set
            {
                this._injector = value;
                // Last() throws when maxchannels was zero or less, because the list is then empty.
                // With three channels the selection becomes (2, "Channel 3").
                this.SelectedChannel = this.ChannelSelectionList.Last();
            }
            get
            {
                return (this._injector);
            }
        }


        private string _OldCode = null;
        public string OldCode
        {
            // An unset or null code reads as an empty string.
            get { return (this._OldCode ?? ""); }
            set { this._OldCode = value; }
        }

        public List<Tuple<int, string>> ResultSelectionList { get; set; } = null;

        public List<Tuple<int, string>> ChannelSelectionList { get; set; } = null;
        public TargetParametersDialogViewModel(List<Tuple<int, string>> ResultSelectionList, int maxchannels)
        {
            this.OkCommand = new RelayCommand(o => this.Ok());
            this.CancelCommand = new RelayCommand(o => this.Close());
            this.CloseCommand = new RelayCommand(o => this.Close());

            this.ResultSelectionList = ResultSelectionList;

            this.ChannelSelectionList = new List<Tuple<int, string>>();
            for (int i = 0; i < maxchannels; i++)
            {
                // Ids are zero-based while labels start at one, so i = 0 gives (0, "Channel 1").
                this.ChannelSelectionList.Add(new Tuple<int, string>(i, $"Channel {i + 1}"));
            }

            this.RaisePropertyChanged("");
        }

        public Tuple<int,string> SelectedResult { 
            get
            {
                return (this._selectedresult);
            }
            set
            {
                this._selectedresult = value;
                // The name string must match the property name, or the view does not refresh.
                this.RaisePropertyChanged("SelectedResult");
            }
        }

        Tuple<int, string> _selectedresult = null;
        Tuple<int, string> _selectedchannel = null;
        public Tuple<int, string> SelectedChannel
        {
            get
            {
                return (this._selectedchannel);
            }
            set
            {
                this._selectedchannel = value;
                this.RaisePropertyChanged("SelectedChannel");
            }
        }

        public ICommand CloseCommand { get; private set; } = null;
    }
}
