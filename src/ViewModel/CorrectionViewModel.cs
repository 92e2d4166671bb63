/*
 * Wraps one Correction for display: the name is copied once at construction, while each Value
 * assignment is written through to the wrapped Correction and announced via RaisePropertyChanged.
 * Deletion is handed to the owner, because the command only raises DeleteCorrectionEvent.
 */
using System;
using System.Windows.Input;
using Cascade.Model.Testplans;
using System.Windows;

namespace Cascade.ViewModel
{
    public class CorrectionViewModel : ViewModel
    {
        #region Members

        public Correction SingleCorrection;

        private double value;
        public double Value
        {
            get { return value; }
            set
            {
                this.value = value;
                SingleCorrection.Value = value;
                RaisePropertyChanged("Value");
            }
        }

        private ICommand deleteCommand;
        public ICommand DeleteCommand
        {
            get { return deleteCommand; }
            private set { deleteCommand = value; }
        }

        private string displayName;
        public string DisplayName
        {
            get { return displayName; }
            private set { displayName = value; }
        }

        public event EventHandler CorrectionValueChanged;
        public event EventHandler DeleteCorrectionEvent;

        #endregion

        public CorrectionViewModel(Correction cor)
        {
            // SingleCorrection must be set before Value, because the Value setter writes into it;
            // swapping these lines would dereference null.
            SingleCorrection = cor;
            DisplayName = cor.FriendlyName;
            Value = cor.Value;

            DeleteCommand = new RelayCommand(Delete);
        }

        private void OnDelete()
        {
            // With no subscribers the delete command does nothing; otherwise subscribers receive
            // this instance and null event args.
            if (DeleteCorrectionEvent == null) return;
            else
                DeleteCorrectionEvent(this, null);
        }

        private void Delete(object obj)
        {
            OnDelete();
        }

    }
}
