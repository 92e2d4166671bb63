using System;


namespace Cascade.Model.Testplans
{
    //-----------------------------------------------------
    /// <inheritdoc cref="Cascade.Model.Testplans.Correction" />
    /// <summary>
    /// Main and standard correction class of which combined corrections and GPIB cammands are direct 
    /// descendants.
    /// i.e Correction == GPIBCommand
    /// </summary>
    public abstract class Correction : ICloneable
    {
        #region Event Handler (CorrectionChanged) required for firing an event to notify listeners the value has been changed
        /// <inheritdoc />
        /// <summary>
        /// Event Handler (CorrectionChanged) required for firing an event to notify listeners the 
        /// value has been changed
        /// </summary>
        public event EventHandler CorrectionChanged;

        /// <inheritdoc />
        /// <summary>
        /// OnCorrectionChanged is a method that must be called when any variable indicating a correction
        /// has change.
        /// </summary>
        private void OnCorrectionChanged() => this.CorrectionChanged?.Invoke(this, null);
        #endregion
        #region Properties

        /// <inheritdoc cref="Cascade.Model.Testplans.Correction.CorrectionID" />
        /// <summary>
        /// CorrectionID is a uint indicating the ID in one of our databases (i.e testplan database or
        /// Factory data base)
        /// </summary>
        public uint CorrectionID;

        /// <inheritdoc cref="Cascade.Model.Testplans.Correction.CorrectionType" />
        /// <summary>
        /// Instance of type CorrectionType. CorrectionType is a Enum that indicates the type of 
        /// correction/command this class refers too.
        /// </summary>
        public CorrectionType CorrectionType;

        /// <inheritdoc cref="Cascade.Model.Testplans.Correction.FriendlyName" />
        /// <summary>
        /// FriendlyName is a string containing the name of the type of correction rather in Human read-able
        /// format.
        /// </summary>
        public string FriendlyName { get; set; }

        /// <inheritdoc cref="Value" />
        /// <summary>
        /// Value is property that calls OnCorrectionChanged when the value has been changed.
        /// </summary>
        private double _Value;

        /// <summary>
        /// Virtual so derived corrections can adjust how the value is stored while still raising
        /// the change event through the base setter.
        /// </summary>
        public virtual double Value
        {
            get => this._Value;
            set
            {
                // Every assignment fires CorrectionChanged, even when the new value equals the old
                // one.
                this._Value = value;
                OnCorrectionChanged();
            }
        }
        #endregion

        #region ICloneable Members
        /// <inheritdoc />
        /// <summary>
        /// Clone returns a shallow copy of this correction.
        /// Has to be cast as Corrections
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies field references, so the clone shares any reference-type
            // members and also the CorrectionChanged subscriber list, meaning listeners of the
            // original are notified by the copy too; the result is object and must be cast back to
            // Correction.
            return this.MemberwiseClone();
        }
        #endregion
    }

    /// <summary>
    /// A factor on the measured quantity.
    /// </summary>
    public class CorrectionQuantityFactor : Correction
    {
        public CorrectionQuantityFactor()
        {
            CorrectionType = CorrectionType.QuantityFactor;
            FriendlyName = "Quantity factor";
        }
    }

    /// <summary>
    /// A factor on the measured flow.
    /// </summary>
    public class CorrectionQflowFactor : Correction
    {
        public CorrectionQflowFactor()
        {
            CorrectionType = CorrectionType.QFlowFactor;
            FriendlyName = "Q flow factor";
        }
    }
}
