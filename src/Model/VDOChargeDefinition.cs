/*
 * Turns tables of pressure samples into energy, charge-time and discharge-time values for any
 * pressure. Each getter hands its own list to one shared interpolation routine and truncates the
 * result to an int. The lists start empty and must be filled before a getter is called.
 */
using System.Collections.Generic;
using System.Linq;
using Cascade.Model.DeviceCommunication;


namespace Cascade.Model
{
    public class VDOChargeDefinition
    {
        /// <summary>
        /// Each list holds samples of one quantity; order does not matter because the interpolation
        /// sorts by pressure.
        /// </summary>
        public List<VDOPressurePoint> Energy;
        public List<VDOPressurePoint> Charge;
        public List<VDOPressurePoint> Discharge;

        public VDOChargeDefinition()
        {
            Energy = new List<VDOPressurePoint>();
            Charge = new List<VDOPressurePoint>();
            Discharge = new List<VDOPressurePoint>();
        }

        /// <summary>
        /// Interpolates linearly between the two samples around the pressure, and clamps to the
        /// nearest sample's value outside the covered range.
        /// </summary>
        private double InterpolatePressurePoint(List<VDOPressurePoint> samples, int pressure)
        {

            VDOPressurePoint sampleBelow;
            VDOPressurePoint sampleAbove;
            double interpolated;

            // Samples with pressure zero or below are ignored. If no sample lies below the
            // pressure, the lowest-listed positive sample is used. If there are no positive
            // samples, First throws.
            sampleBelow = samples.Where(s => s.Pressure > 0 && s.Pressure < pressure)
                                 .OrderBy(s => s.Pressure).LastOrDefault()
                          ?? samples.First(s => s.Pressure > 0);


            // The nearest sample with a higher pressure is taken. It is null if there is none.
            sampleAbove = samples.Where(s => s.Pressure > sampleBelow.Pressure)
                                 .OrderBy(s => s.Pressure).FirstOrDefault();

            // Example: samples (100, 50) and (200, 150) at pressure 150 give a slope of 1 and a
            // result of 100.
            if (sampleAbove != null && pressure > sampleBelow.Pressure && pressure <= sampleAbove.Pressure)
            {
                double slope = (sampleAbove.Value - sampleBelow.Value) /
                            (sampleAbove.Pressure - sampleBelow.Pressure);
                interpolated = sampleBelow.Value + slope * (pressure - sampleBelow.Pressure);
            }    
            else if(sampleAbove!=null && pressure > sampleBelow.Pressure)
            {
                interpolated = sampleAbove.Value;                                                
            }
            else
            {
                // A pressure at or below the lowest sample, or above the highest, takes that
                // sample's value.
                interpolated = sampleBelow.Value;
            }


            return interpolated;
                 
        }


        // all values in VDO files -> Pressure range in bar, Energy in joule, Durations in seconds
        public int GetEnergyForPressure(int pressure)
        {
            // The cast truncates toward zero, so 99.9 becomes 99.
            int interpolatedValue = (int) InterpolatePressurePoint(Energy, pressure);
            return interpolatedValue;
        }

        public int GetChargeTimeForPressure(int pressure)
        {
            int interpolatedValue = (int)InterpolatePressurePoint(Charge, pressure);
            return interpolatedValue;
        }

        public int GetDisChargeTimeForPressure(int pressure)
        {
            int interpolatedValue = (int)InterpolatePressurePoint(Discharge, pressure);
            return interpolatedValue;
        }

    }
}
