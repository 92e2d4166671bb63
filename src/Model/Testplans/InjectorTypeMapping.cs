using System;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The chip families a Bosch batch code names.
    /// </summary>
    [Flags]
    public enum ChipFamily
    {
        None = 0,
        A = 1,
        B = 2,
        C = 4,
        D = 8
    }

    /// <summary>
    /// The mc versions a Bosch batch code names.
    /// </summary>
    [Flags]
    public enum McVersion
    {
        None = 0,
        Mc1 = 1,
        Mc2 = 2,
        Mc3 = 4,
        Mc4 = 8
    }

    /// <summary>
    /// Reads the chip family and the mc version out of a Bosch batch text: its first character is
    /// the chip letter, its second the mc digit (e.g. "B2"). What the text does not give is None.
    /// </summary>
    public static class InjectorTypeMapping
    {
        public static char ParseChip(string batch) => string.IsNullOrEmpty(batch) ? ' ' : char.ToUpperInvariant(batch.Trim()[0]);

        public static int ParseMc(string batch) => batch != null && batch.Trim().Length > 1 && char.IsDigit(batch.Trim()[1]) ? batch.Trim()[1] - '0' : 0;

        public static ChipFamily GetChips(char chip) => Enum.TryParse(chip.ToString(), out ChipFamily family) && Enum.IsDefined(typeof(ChipFamily), family) ? family : ChipFamily.None;

        public static McVersion GetMc(int mc) => mc >= 1 && mc <= 4 ? (McVersion)(1 << (mc - 1)) : McVersion.None;
    }
}
