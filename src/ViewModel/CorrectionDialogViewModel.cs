/*
 * Backs a dialog for editing a set of corrections. Setting CorrectionsObject builds one
 * CorrectionViewModel row per stored correction and offers only the correction types that have no
 * row yet. Add creates a row for the selected type, records it in CorrectionsObject and withdraws
 * it from the offered list, and a row's delete event reverses all three. Save awaits writing the
 * corrections for CorrectionsTarget and then closes, while Cancel just closes. CorrectionsObject
 * should be set before Add or Save, since both read it directly.
 */
using Cascade.Model.Testplans;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Cascade.ViewModel
{

    public class CorrectionDialogViewModel : DialogViewModel
    {
        public ICorrectionsTargetInterface CorrectionsTarget;

        public CorrectionsObject _CorrectionsObject;

        private ConfirmationDialogResult _Result;

        private Correction _SelectedCorrectionType;

        public CorrectionDialogViewModel()
        {
            AddCommand = new RelayCommand(AddCorrection);
            SaveCommand = new RelayCommand(Save);
            CancelCommand = new RelayCommand(Cancel);
            CorrectionsList = new ObservableCollection<CorrectionViewModel>();
            IsEnabled = true;
        }

        private ObservableCollection<Correction> GetVisuallyAvailableCorrections()
        {
            ObservableCollection<Correction> corrections = new ObservableCollection<Correction>();
            ObservableCollection<Correction> ret = new ObservableCollection<Correction>();

            corrections.Add(new CorrectionQuantityFactor());
            corrections.Add(new CorrectionQflowFactor());

            foreach (Correction correction in corrections)
            {
                // A type is offered only when no row already has the same CorrectionType. For
                // example, if the list holds a quantity factor row, only the Qflow factor is
                // returned.
                bool enabled = CorrectionsList.Count(x => x.SingleCorrection.CorrectionType == correction.CorrectionType) < 1;
                if (enabled)
                    ret.Add(correction);
            }

            return ret;
        }

        private void AddCorrection(object obj)
        {
            if (SelectedCorrectionType == null)
                return;

            if (CorrectionsList == null)
                CorrectionsList = new ObservableCollection<CorrectionViewModel>();

            var newCorrectionViewModel = new CorrectionViewModel(SelectedCorrectionType);
            // Wiring the row's delete event to ValueChanged lets the row remove itself and its
            // correction later.
            newCorrectionViewModel.DeleteCorrectionEvent += ValueChanged;

            CorrectionsList.Add(newCorrectionViewModel);
            CorrectionsObject.AddCorrection(SelectedCorrectionType);
            // Withdrawing the type from the offered list keeps the same type from being added
            // twice.
            AvailableCorrections.Remove(SelectedCorrectionType);
        }

        private void RefreshData()
        {
            foreach (Correction correction in CorrectionsObject.Corrections)
            {
                var viewModel = new CorrectionViewModel(correction);
                viewModel.DeleteCorrectionEvent += ValueChanged;
                CorrectionsList.Add(viewModel);
            }

            AvailableCorrections = GetVisuallyAvailableCorrections();
            // After a refresh, the first type still offered is preselected, or null if every type
            // is already used.
            SelectedCorrectionType = AvailableCorrections.FirstOrDefault();
        }

        private async void Save(object a)
        {
            // Close runs only after the write is awaited, so the dialog stays open until the
            // corrections are stored for CorrectionsTarget.
            await CorrectionsObject.SaveCorrectionsToDB(CorrectionsTarget);
            Close();
        }

        private void Cancel(object a)
        {
            Close();
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            // Senders that are not correction rows are ignored.
            if (!(sender is CorrectionViewModel correctionViewModel))
                return;

            CorrectionsList.Remove(correctionViewModel);
            // A row's delete request removes it. The row, its correction and its availability move
            // together so the lists stay consistent.
            CorrectionsObject.Corrections.Remove(correctionViewModel.SingleCorrection);
            AvailableCorrections.Add(correctionViewModel.SingleCorrection);
        }

        #region Public Properties

        public ICommand AddCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ConfirmationDialogResult Result { get => _Result; }

        public bool IsEnabled { get; set; }

        public string StepName { get; set; }

        public string InjectorNumber { get; set; }

        public Correction SelectedCorrectionType
        {
            get => _SelectedCorrectionType;
            set
            {
                _SelectedCorrectionType = value;
                OnPropertyChanged(nameof(SelectedCorrectionType));
            }
        }

        public ObservableCollection<Correction> AvailableCorrections { get; set; }

        public CorrectionsObject CorrectionsObject
        {
            get => _CorrectionsObject;
            set
            {
                // A null value is replaced by a new CorrectionsObject built with a null id, so
                // RefreshData still has an object to read.
                _CorrectionsObject = value ?? new CorrectionsObject(default(uint?));
                RefreshData();
            }
        }

        public ObservableCollection<CorrectionViewModel> CorrectionsList { get; set; }

        #endregion
    }
}
