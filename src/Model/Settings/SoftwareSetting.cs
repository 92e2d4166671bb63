/*
 * Holds one labelled, typed setting value in memory, together with a default that subclasses read.
 * Its change event fires only when OnSettingChanged is called explicitly. Assigning Value here
 * does not raise it.
 */
using System;

namespace Cascade.Model.Settings
{
    public class SoftwareSetting : IDisposable
    {
        public SoftwareSettingType Type { get; set; }
        public string Description { get; set; }
        public string Label { get; set; }
        public string Name => Label;

        /// <summary>
        /// The value as a number; no value reads as 0.
        /// </summary>
        public double ProposedNumber
        {
            get => Convert.ToDouble(Value);
            // The double is boxed and passed through the virtual Value, so a subclass that
            // overrides Value receives it.
            set => Value = value;
        }

        #region Event Handlers

        public event EventHandler SettingChanged;
        /// <summary>
        /// ValueChanged adds and removes handlers on SettingChanged, so both names share one list
        /// of subscribers.
        /// </summary>
        public event EventHandler ValueChanged { add => SettingChanged += value; remove => SettingChanged -= value; }
        public void OnSettingChanged()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave a null to invoke.
            EventHandler handler = SettingChanged;
            if (handler != null)
            {
                // Handlers receive null as the event arguments and must not read them.
                handler(this, null);
            }
        }

        #endregion Event Handlers

        /// <summary>
        /// Subclasses override this to report whether a stored value is present.
        /// </summary>
        public virtual bool SettingExists { get { return settingExists; } }

        protected object internalValue;
        protected object defaultValue;
        private readonly bool settingExists;

        public void Dispose()
        {

        }

        public SoftwareSetting(string label, SoftwareSettingType type, object defaultVal)
        {
            Label = label;
            Type = type;
            defaultValue = defaultVal;
        }

        public virtual object Value
        {
            get { return internalValue; }

            set { internalValue = value; }
        }
    }
}
