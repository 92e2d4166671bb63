using System;
using Cascade.Model.Testplans;
using Cascade.Model;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Zusatz-ViewModel, welches nicht nur auf einen einzelnen Testplanschritt zugreift, sondern diesen auch 
    /// noch um zusätzliche Eigenschaften (IsSelected, IsFlowMeasurementActive, IsCorrectionAvailable) erweitert.
    /// Werden Änderungen an den Korrektureinstellungen vorgenommen, dann durch Eventhandler an die zugehörige
    /// TestPlanItemsViewModelCollection weitergegeben und dort wiederum wird die Freigabe der Korrektureinstellungen
    /// für den Nutzer zentral am Testschritt aktualisiert
    /// </summary>
    public class TestPlanItemViewModel : ViewModel
    {
        /// <summary>
        /// The numeric values are fixed explicitly, so existing steps keep their meaning if members
        /// are reordered or added.
        /// </summary>
        public enum step_type : int
        {
            PREPARE_STEP = 0,
            MEASUREMENT_STEP = 1,
        }

        /// <summary>
        /// The fields below are written only through their properties, so every change raises a
        /// notification for the interface.
        /// </summary>
        private bool correctionOptionsVisible;
        private bool isCorrectionAvailable;
        private String name;
        private step_type stepType;
        private bool isSelected;
        private bool isResultAddingEnabled;
        private bool isFlowMeasurementActive;
        private bool isOverflowMeasurementActive;

        /// <summary>
        /// This setter raises no change notification and does not recompute IsCorrectionAvailable.
        /// After assigning a new step, call CheckCorrectionsAvailability.
        /// </summary>
        public CrTestPlanStep OriginalStep { get; set; } // Referenz auf den zu betrachtenden Testplanschritt

        /// <summary>
        /// Getter/Setter für CorrectionOptionsVisible -> Bestimmt, ob die Korrektur sichtbar ist
        /// </summary>
        public bool CorrectionOptionsVisible
        {
            get { return this.correctionOptionsVisible; }
            set
            {
                this.correctionOptionsVisible = value;
                this.UpdateProperty("CorrectionOptionsVisible");
            }
        }

        /// <summary>
        /// Getter/Setter für IsCorrectionAvailable -> Bestimmt, ob die Korrektur zur Verfügung steht und somit anwendbar ist
        /// </summary>
        public bool IsCorrectionAvailable
        {
            get { return this.isCorrectionAvailable; }
            set
            {
                this.isCorrectionAvailable = value;
                this.UpdateProperty("IsCorrectionAvailable");
            }
        }

        /// <summary>
        /// Getter/Setter für Name -> Bezeichnung des Serienteil-Parameters
        /// </summary>
        public String Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.UpdateProperty("Name");
            }
        }

        /// <summary>
        /// Getter/Setter für StepType -> Typ des zugehörigen Testplanschrittes
        /// </summary>
        public step_type StepType
        {
            get { return this.stepType; }
            // Changing the step type does not re-evaluate IsResultAddingEnabled. That flag only
            // follows the type the next time IsSelected is set.
            set
            {
                this.stepType = value;
                this.UpdateProperty("StepType");
            }
        }

        /// <summary>
        /// Getter/Setter für IsSelected -> Bestimmt ob der Testplanschritt markiert oder unmarkiert werden soll
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            // Each setter notifies even when the value is unchanged, so bound views are refreshed
            // on every assignment.
            set
            {
                this.isSelected = value;
                // Result adding follows the selection, but only for measurement steps. Selecting a
                // prepare step, or deselecting any step, turns it off.
                if (this.StepType == step_type.MEASUREMENT_STEP && value)
                {
                    // This goes through the property so the interface hears about
                    // IsResultAddingEnabled before it hears about IsSelected.
                    this.IsResultAddingEnabled = true;
                }
                else
                {
                    this.IsResultAddingEnabled = false;
                }
                this.UpdateProperty("IsSelected");
            }
        }

        /// <summary>
        /// Getter/Setter für IsResultAddingEnabled -> Bestimmt, ob das Hinzufügen von Ergebnissen aktiv ist
        /// </summary>
        public bool IsResultAddingEnabled
        {
            get { return this.isResultAddingEnabled; }
            set
            {
                this.isResultAddingEnabled = value;
                this.UpdateProperty("IsResultAddingEnabled");
            }
        }

        /// <summary>
        /// Getter/Setter für IsFlowMeasurementActive -> Bestimmt, ob die Durchfluss-Bestimmung an ist
        /// </summary>
        public bool IsFlowMeasurementActive
        {
            get { return this.isFlowMeasurementActive; }
            set
            {
                this.isFlowMeasurementActive = value;
                this.UpdateProperty("IsFlowMeasurementActive");
            }
        }

        /// <summary>
        /// Getter/Setter für IsOverflowMeasurementActive -> Bestimmt, ob die Rücklaufmengenmessung an ist
        /// </summary>
        public bool IsOverflowMeasurementActive
        {
            get { return this.isOverflowMeasurementActive; }
            set
            {
                this.isOverflowMeasurementActive = value;
                this.UpdateProperty("IsOverflowMeasurementActive");
            }
        }

        protected void UpdateProperty(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// EventHandler für die Korrektur -> Testschritt kann markiert oder unmarkiert werden -> Dabei wird je nach 
        /// Auswahl die Korrektur angeboten (bzw. möglicherweise auch nicht)
        /// </summary>
        public void CorrectionOptionsChangedHandler(Object sender, EventArgs e)
        {
            // The sender must be a plan row: a sender of any other type makes the cast yield null
            // and this line throws. The options stay visible while either the sender or this step
            // is selected, so deselecting one of two selected steps keeps them shown.
            this.CorrectionOptionsVisible = (sender as TestPlanItemViewModel).IsSelected | this.IsSelected;
        }

        /// <summary>
        /// Testet und übernimmt, ob Korrekturen für den gegebenen Testplanschritt
        /// angeboten werden -> Prüfung erfolgt anhand der CRC
        /// </summary>
        public void CheckCorrectionsAvailability()
        {
            // Corrections count as available only when the corrections object exists and its list
            // has at least one entry. A null object gives false instead of an exception, but a
            // null OriginalStep or a null list still throws here.
            if (OriginalStep.CorrectionsObject == null || OriginalStep.CorrectionsObject.Corrections.Count <= 0)
            {
                this.IsCorrectionAvailable = false;
            }
            else
            {
                this.IsCorrectionAvailable = true;
            }
        }
    }
}
