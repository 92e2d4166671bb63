using System.Collections.Generic;
namespace Cascade.Model.Coding
{
    /// <summary>
    /// Holds 3i offsets or coding
    /// </summary>
    public class C3iOffsets
    {
        /// <summary>
        /// Default Method check value
        /// </summary>
        public int method_chk;

        /// <summary>
        /// Default Response
        /// </summary>
        public double response;

        /// <summary>
        /// O1 Offset 400 mm3/s
        /// </summary>
        public double Offset1At400;

        /// <summary>
        /// O2 offset 400 mm3/s
        /// </summary>
        public double Offset2At400;

        /// <summary>
        /// O1 offset 800 mm3/s
        /// </summary>
        public double Offset1At800;

        /// <summary>
        /// O2 offset 800 mm3/s
        /// </summary>
        public double Offset2At800;

        /// <summary>
        /// O3 offset 800 mm3/s
        /// </summary>
        public double Offset3At800;

        /// <summary>
        /// O4 offset 800 mm3/s
        /// </summary>
        public double Offset4At800;

        /// <summary>
        /// O1 offset Pmax mm3/s
        /// </summary>
        public double O1_pmax;

        /// <summary>
        /// O2 Offset Pmax mm3/s
        /// </summary>
        public double O2_pmax;

        /// <summary>
        /// O3 Offset Pmax mm3/s
        /// </summary>
        public double O3_pmax;

        /// <summary>
        /// O4 offset Pmax mm3/s
        /// </summary>
        public double O4_pmax;

        /// <summary>
        /// Constant A0 
        /// </summary>
        public double BaseOffset;

        /// <summary>
        /// Qmin at 800 MPa min³/stk
        /// </summary>
        public double MinFlowAt800;

        /// <summary>
        /// Qmax at 800 MPa min³/stk
        /// </summary>
        public double MaxFlowAt800;

        /// <summary>
        /// Qmin at Pmax min³/stk
        /// </summary>
        public double Qmin_pmax;

        /// <summary>
        /// Qmax at Pmax min³/stk
        /// </summary>
        public double Qmax_pmax;

        /// <summary>
        /// Initializes a new instance of the <see cref="C3iOffsets"/> class
        /// </summary>
        public C3iOffsets()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C3iOffsets"/> class
        /// </summary>
        /// <param name="parameters"></param>
        public C3iOffsets(List<double> parameters)
        {
            this.SetCodes(parameters);
        }

        /// <summary>
        /// Reads the fields from a coding parameter list. The list must be long enough for every
        /// index read here, or List indexing throws ArgumentOutOfRangeException.
        /// </summary>
        private void SetCodes(List<double> parameters) //Lista con offsets[min³/stk]
        {
            this.method_chk = (int)parameters[EmbeddedData.GetInt(1)];
            this.response = parameters[EmbeddedData.GetInt(4)];
            this.Offset1At400 = parameters[EmbeddedData.GetInt(9)];
            this.Offset2At400 = parameters[EmbeddedData.GetInt(11)];
            this.Offset1At800 = parameters[EmbeddedData.GetInt(22)];
            this.Offset2At800 = parameters[EmbeddedData.GetInt(32)];
            this.Offset3At800 = parameters[EmbeddedData.GetInt(68)];
            // The list stores this offset as a difference from Offset3At800, so the two are
            // summed. For example, stored values of 0.5 and 1.2 give 1.7 here, and
            // GetCodeParameters subtracts 1.2 again to write back 0.5.
            this.Offset4At800 = parameters[EmbeddedData.GetInt(38)] + parameters[EmbeddedData.GetInt(68)];
            this.O1_pmax = parameters[EmbeddedData.GetInt(99)];
            this.O2_pmax = parameters[EmbeddedData.GetInt(97)];
            this.O3_pmax = parameters[EmbeddedData.GetInt(7)];
            // The list stores this as a difference from O3_pmax, matching the pattern of
            // Offset4At800.
            this.O4_pmax = parameters[EmbeddedData.GetInt(17)] + parameters[EmbeddedData.GetInt(7)];
            this.BaseOffset = parameters[EmbeddedData.GetInt(18)];
            this.MinFlowAt800 = parameters[EmbeddedData.GetInt(23)];
            // The list stores this as a difference from MinFlowAt800, so it is summed with that
            // minimum.
            this.MaxFlowAt800 = parameters[EmbeddedData.GetInt(55)] + parameters[EmbeddedData.GetInt(23)];
            // This is derived from a scaled stored term added to the minimum flow at 800.
            // GetCodeParameters inverts it by subtracting MinFlowAt800 and dividing by the same
            // factor.
            this.Qmin_pmax = EmbeddedData.GetDouble(46) * parameters[EmbeddedData.GetInt(13)] + parameters[EmbeddedData.GetInt(23)];
            // This is built on top of the full MaxFlowAt800 sum, so the rebuild subtracts
            // MaxFlowAt800 rather than MinFlowAt800.
            this.Qmax_pmax = EmbeddedData.GetDouble(46) * parameters[EmbeddedData.GetInt(12)] + parameters[EmbeddedData.GetInt(55)] + parameters[EmbeddedData.GetInt(23)];
            // This correction must run after every field is read, because it uses the finished 800
            // offsets, including the summed Offset4At800.
            if (this.method_chk == EmbeddedData.GetInt(9))
            {
                this.O1_pmax += EmbeddedData.GetDouble(60) * Offset1At800;
                this.O2_pmax += EmbeddedData.GetDouble(60) * Offset2At800;
                this.O3_pmax += EmbeddedData.GetDouble(60) * Offset3At800;
                this.O4_pmax += EmbeddedData.GetDouble(60) * Offset4At800;
                // Only this division is undone when the list is rebuilt. The Pmax offsets are
                // written back with the added terms still in them.
                this.BaseOffset /= EmbeddedData.GetDouble(1);
            }

        }

        /// <summary>
        /// Rebuilds the coding parameter list from the 3i offsets
        /// </summary>
        /// <returns></returns>
        public List<double> GetCodeParameters()
        {
            List<double> Offsets = new List<double>();
            for (int i = EmbeddedData.GetInt(0); i < EmbeddedData.GetInt(39); i += EmbeddedData.GetInt(1))
            {
                Offsets.Add(EmbeddedData.GetDouble(0));
            }
            Offsets[EmbeddedData.GetInt(0)] = EmbeddedData.GetDouble(0);
            Offsets[EmbeddedData.GetInt(1)] = this.method_chk;
            Offsets[EmbeddedData.GetInt(4)] = this.response;
            Offsets[EmbeddedData.GetInt(9)] = this.Offset1At400;
            Offsets[EmbeddedData.GetInt(11)] = this.Offset2At400;
            Offsets[EmbeddedData.GetInt(22)] = this.Offset1At800;
            Offsets[EmbeddedData.GetInt(32)] = this.Offset2At800;
            Offsets[EmbeddedData.GetInt(68)] = this.Offset3At800;
            // These subtractions turn the summed fields back into the stored differences read in
            // SetCodes.
            Offsets[EmbeddedData.GetInt(38)] = this.Offset4At800 - this.Offset3At800;
            Offsets[EmbeddedData.GetInt(99)] = this.O1_pmax;
            Offsets[EmbeddedData.GetInt(97)] = this.O2_pmax;
            Offsets[EmbeddedData.GetInt(7)] = this.O3_pmax;
            Offsets[EmbeddedData.GetInt(17)] = this.O4_pmax - this.O3_pmax;
            Offsets[EmbeddedData.GetInt(18)] = this.BaseOffset;
            Offsets[EmbeddedData.GetInt(23)] = this.MinFlowAt800;
            Offsets[EmbeddedData.GetInt(55)] = this.MaxFlowAt800 - this.MinFlowAt800;
            Offsets[EmbeddedData.GetInt(13)] = (this.Qmin_pmax - this.MinFlowAt800) / EmbeddedData.GetDouble(46);
            Offsets[EmbeddedData.GetInt(12)] = (this.Qmax_pmax - this.MaxFlowAt800) / EmbeddedData.GetDouble(46);
            // This reverses the BaseOffset division for the same coding method. It runs last, so
            // the value written just above is scaled in place.
            if (this.method_chk == EmbeddedData.GetInt(9))
            {
                Offsets[EmbeddedData.GetInt(18)] = Offsets[EmbeddedData.GetInt(18)] * EmbeddedData.GetDouble(1);
            }

            return Offsets;
        }
    }
}
