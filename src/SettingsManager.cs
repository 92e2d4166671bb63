/*
 * Builds the list of stored settings with their defaults and adjusts a few of them after creation.
 * When it is given a device communicator, it raises every setting's change event each time the
 * device reports a measurement change. The communicator constructor runs the parameterless one
 * first, so the list exists before the handler is attached. GetAllRegistrySettings builds a new
 * manager on each call.
 */
using System;
using System.Collections.Generic;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Settings;

internal sealed class SettingsManager
{
    public double SampleInterval;

    private DeviceCommunicator dc;
    public List<SoftwareSetting> StoredSettings;

    public SettingsManager(DeviceCommunicator dc)
        : this()
    {
        this.dc = dc;
        // While this subscription stays attached, the communicator holds a reference to this
        // manager.
        dc.MeasurementChanged += new EventHandler(DeviceCommunicator_StableMeasurementChanged);
    }

    public SettingsManager()
    {
        SampleInterval = EmbeddedData.GetDouble(17);

        // Each entry is looked up later by its label, and Find returns the first match in this
        // order.
        StoredSettings = new List<SoftwareSetting>
        {
            new RegistrySetting(SettingsCol.DefaultTestPlanDirectoryLocation, SoftwareSettingType.BOOLEAN, true),
            new RegistrySettingString(SettingsCol.DefaultSerialNumberPrefix, "1073"),
            new RegistrySettingBoolean(SettingsCol.ScanbarcodeNUt, true),
            new RegistrySettingNumeric(SettingsCol.MaximalOutputPressure, 0),
            new RegistrySettingDate(SettingsCol.CurrentDateTime, new DateTime(2000,1,1)),
            new RegistrySettingNumeric(SettingsCol.MaximalPressureIlluPopup, EmbeddedData.GetInt(64)),
            new RegistrySettingNumeric(SettingsCol.MaximalPressureIlluTitle, EmbeddedData.GetInt(64)),
            new RegistrySettingNumeric(SettingsCol.MinimalPressureIlluPopup, EmbeddedData.GetInt(64)),
            new RegistrySettingNumeric(SettingsCol.MinimalPressureIlluTitle, EmbeddedData.GetInt(64)),
            new RegistrySettingNumeric(SettingsCol.MinimumEventCycleTime, 0),
            new RegistrySettingNumeric(SettingsCol.AdjustmentsLoopFrameRate, 0),
            new RegistrySettingNumeric(SettingsCol.PumpVol, 0),
            new RegistrySettingString(SettingsCol.PdcaServer, ""),
            new RegistrySettingString(SettingsCol.CcEsbServer, ""),
            new RegistrySettingString(SettingsCol.CrEsbServer, ""),
        };

        // Each adjusted label must be present, and the two numeric lookups must yield a
        // RegistrySettingNumeric. Otherwise the dereference throws during construction.
        StoredSettings.Find(x => x.Label.Equals(SettingsCol.DefaultTestPlanDirectoryLocation)).Description = "";
        ((StoredSettings.Find(x => x.Label.Equals(SettingsCol.MaximalOutputPressure))) as RegistrySettingNumeric).DefaultValue = 48.998;
        ((StoredSettings.Find(x => x.Label.Equals(SettingsCol.MaximalPressureIlluPopup))) as RegistrySettingNumeric).Description = "";
    }

    /// <summary>
    /// The registry settings, read afresh.
    /// </summary>
    public static List<SoftwareSetting> GetAllRegistrySettings() => new SettingsManager().StoredSettings;

    /// <summary>
    /// Both arguments are ignored. Every setting in the list is notified in list order, whatever
    /// the measurement was.
    /// </summary>
    void DeviceCommunicator_StableMeasurementChanged(object sender, EventArgs e)
    {
        foreach (SoftwareSetting settings in StoredSettings)
        {
            settings.OnSettingChanged();
        }
    }
}
