/*
 * Holds one shared set of predicates that pick manufacturers by their ManufacturerType, plus one
 * that picks a software setting by its label. It also defines the event arguments that carry a
 * manufacturer. All maker predicates except IsAny are built by Of when the shared instance is
 * created, so callers reuse the same delegate objects rather than making new ones.
 */
using System;
using Cascade.Model.Settings;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    /// <summary>
    /// The maker filters of the factory plan selection dialog, kept once so every button reuses
    /// the same predicate.
    /// </summary>
    public sealed class FilterCache
    {
        /// <summary>
        /// The shared instance; its predicate fields are instance fields, so they are built once,
        /// together with it.
        /// </summary>
        public static FilterCache Instance { get; } = new FilterCache();

        /// <summary>
        /// Returns a predicate that is true when the maker's type is one of the given types. For
        /// example, Of(A, B) matches a maker of type B because IndexOf finds it at index 1, while a
        /// type not in the array gives -1 and so false. The closure keeps the params array.
        /// </summary>
        private static Predicate<CrManufacturer> Of(params ManufacturerType[] types) => m => Array.IndexOf(types, m.ManufacturerType) >= 0;

        public readonly Predicate<CrManufacturer> IsBoschNew = Of(ManufacturerType.MANUFACTURER_BOSCH_NEW);
        public readonly Predicate<CrManufacturer> IsBoschDci2 = Of(ManufacturerType.MANUFACTURER_BOSCH_DCI2);
        public readonly Predicate<CrManufacturer> Is4PinUis = Of(ManufacturerType.MANUFACTURER_4PIN_UIS);
        /// <summary>Clearing the filter selects the first maker.</summary>
        public readonly Predicate<CrManufacturer> IsAny = m => true;
        /// <summary>
        /// One predicate matches any of the four petrol types.
        /// </summary>
        public readonly Predicate<CrManufacturer> IsPetrol = Of(ManufacturerType.MANUFACTURER_PETROL, ManufacturerType.MANUFACTURER_PETROL_VDO, ManufacturerType.MANUFACTURER_PETROL_6BAR, ManufacturerType.MANUFACTURER_PETROL_BOSCH_PIEZO);
        /// <summary>
        /// Matches any of the three user types, whether plain, UIS or petrol.
        /// </summary>
        public readonly Predicate<CrManufacturer> IsUser = Of(ManufacturerType.MANUFACTURER_USER, ManufacturerType.MANUFACTURER_USER_UIS, ManufacturerType.MANUFACTURER_USER_PETROL);
        public readonly Predicate<CrManufacturer> IsBosch = Of(ManufacturerType.MANUFACTURER_BOSCH);
        public readonly Predicate<CrManufacturer> IsBoschUis = Of(ManufacturerType.MANUFACTURER_BOSCH_UIS);
        public readonly Predicate<CrManufacturer> IsBridelixUis = Of(ManufacturerType.MANUFACTURER_BRIDELIX_UIS);
        public readonly Predicate<CrManufacturer> IsCatepillarUis = Of(ManufacturerType.MANUFACTURER_CATEPILLAR_UIS);
        public readonly Predicate<CrManufacturer> IsValderia = Of(ManufacturerType.MANUFACTURER_VALDERIA);
        public readonly Predicate<CrManufacturer> IsBridelix = Of(ManufacturerType.MANUFACTURER_BRIDELIX);
        public readonly Predicate<CrManufacturer> IsFenberen = Of(ManufacturerType.MANUFACTURER_FENBEREN);
        public readonly Predicate<CrManufacturer> IsHeui = Of(ManufacturerType.MANUFACTURER_HEUI);
        public readonly Predicate<CrManufacturer> IsVdoUis = Of(ManufacturerType.MANUFACTURER_VDO_UIS);
        public readonly Predicate<CrManufacturer> IsSiemens = Of(ManufacturerType.MANUFACTURER_SIEMENS);

        /// <summary>The stored date the Siemens VDO notice is timed from.</summary>
        public readonly Predicate<SoftwareSetting> IsCurrentDateTimeSetting = s => s.Label == SettingsCol.CurrentDateTime;
    }

    /// <summary>
    /// Sent when the factory dialog switches to the user plans of its maker.
    /// </summary>
    public class SwitchToPlansEventArgs : EventArgs
    {
        /// <summary>
        /// The maker whose user plans the dialog switches to.
        /// </summary>
        public CrManufacturer Manufacturer;
    }
}
