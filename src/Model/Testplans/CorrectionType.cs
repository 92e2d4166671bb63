/*
 * The quantities a correction can target: flow, overflow, pulse width, pressure, hold and boost
 * currents, voltages, piezo charge current and time, and two factors.
 */
using Cascade.Model.Testplans;

namespace Cascade.Model.Testplans
{
    public enum CorrectionType
    {
        FlowCorrection,
        OverflowCorrection,
        PulseWidthCorrection,
        PressureCorrection,
        HoldCurrentCorrection,
        BoostCurrentCorrection,
        BoostVoltageCorrection,
        PiezoChargeCurrentCorrection,
        PiezoVoltageCorrection,
        PiezoChargeTimeCorrection,
        QuantityFactor,
        QFlowFactor
    }
}
