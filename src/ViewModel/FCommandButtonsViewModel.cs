/*
 * Builds a fixed row of 38 function-key buttons named F1 to F38 and runs the button that matches a
 * key name. Each button starts with a disabled RelayCommand, and SetCommand swaps in the real one
 * later. ExecuteFCommand finds buttons by FKeyName, so dispatch relies on the names the fbutton
 * constructor makes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cascade.ViewModel.Commands;

namespace Cascade.ViewModel
{
    public class FCommandButtonsViewModel : ViewModel
    {
        private ObservableCollection<fbutton> _FCommandButtonsCollection;
        public ObservableCollection<fbutton> FCommandButtonsCollection
        {
            get { return _FCommandButtonsCollection; }
            set { _FCommandButtonsCollection = value; }
        }
        /// <summary>
        /// The module passed in is not kept: the buttons get its commands afterwards.
        /// </summary>
        public FCommandButtonsViewModel(ViewModel module) : this()
        {
        }
        public FCommandButtonsViewModel()
        {
            List<fbutton> theList = new List<fbutton> { };
            // Index i gives the name F(i+1): i = 0 makes F1 and i = 37 makes F38.
            for (int i = 0; i < 38; i++)
            {
                theList.Add(new fbutton(i));
            }
            FCommandButtonsCollection = new ObservableCollection<fbutton>(theList);
        }
        /// <summary>
        /// Every button whose FKeyName equals Fstring exactly is run, with this view model as the
        /// parameter, provided its Command is not null. The match is case-sensitive, so "F5"
        /// matches but "f5" does not. A name with no match runs nothing.
        /// </summary>
        public void ExecuteFCommand(String Fstring)
        {
            foreach (var FButton in FCommandButtonsCollection)
            {
                if (Fstring == FButton.FKeyName && (FButton.Command != null ? 1:0) == 1)
                {
                    FButton.Command.Execute(this);
                }
            }
        }
    }
    public class fbutton : ViewModel
    {
        public fbutton(int fnumber)
        {
            FKeyIndex = fnumber;
            FKeyName = "F" + (FKeyIndex + 1).ToString();
            // The placeholder is not null, so a matching key still reaches its Execute until
            // SetCommand replaces it.
            Command = new RelayCommand(null);
            Command.IsEnabled = false;
        }
        public int FKeyIndex;
        private String _FKeyName;
        public String FKeyName
        {
            get { return _FKeyName; }
            set { _FKeyName = value; }
        }

        private RelayCommand _s3Command;
        public RelayCommand Command
        {
            get
            {
                return _s3Command;
            }
            set
            {
                _s3Command = value;
                // The change notice uses the property name "Command".
                OnPropertyChanged("Command");
            }
        }

        private fcommand _fcommand_id;
        public fcommand fcommand_id { get => _fcommand_id; set => _fcommand_id = value; }
        private String _CommandText;
        public String CommandText { get => _CommandText; set => _CommandText = value; }

        /// <summary>
        /// Hands the button a module command; the modules create every command as a RelayCommand.
        /// </summary>
        public void SetCommand(ICommand command)
        {
            // A null command passes through the cast and leaves Command null, so ExecuteFCommand
            // then skips this button. A command of any other type makes the cast throw
            // InvalidCastException.
            Command = (RelayCommand)command;
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get => _isChecked;
            // A change notice is raised on every set, even when the value is unchanged.
            set
            {
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        private bool _isEnabled;
        /// <summary>
        /// This flag is stored apart from Command.IsEnabled, and setting one leaves the other as it
        /// is.
        /// </summary>
        public bool isEnabled { get => _isEnabled; set => _isEnabled = value; }

        private string _imagesource;
        public string imagesource { get => _imagesource; set => _imagesource = value; }


    }
}
