/*
 * Keeps one Bosch ISA class for each of four injector channels of a piezo injector, on top of the
 * Bosch injector base. ISAClass and SetISAClass map a channel number, matched against
 * ControllerBase's Channel1 to Channel4 constants, to one of the four per-channel properties, so
 * both methods and the properties read and write the same four fields.
 */
using Cascade.Model.DeviceCommunication;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Инжектор пьезо
    /// </summary>
    public class CrInjectorBoschPiezo : CrInjectorBosch, ICrInjectorPiezo
    {
        /// <summary>
        /// Each per-channel field stays null until it is set through its property or SetISAClass.
        /// </summary>
        private BoschISAClass _injector1ISAClass;
        public BoschISAClass Injector1ISAClass
        {
            get { return _injector1ISAClass; }
            set { _injector1ISAClass = value; }
        }
        private BoschISAClass _injector2ISAClass;
        public BoschISAClass Injector2ISAClass
        {
            get { return _injector2ISAClass; }
            set { _injector2ISAClass = value; }
        }
        private BoschISAClass _injector3ISAClass;
        public BoschISAClass Injector3ISAClass
        {
            get { return _injector3ISAClass; }
            set { _injector3ISAClass = value; }
        }
        private BoschISAClass _injector4ISAClass;
        public BoschISAClass Injector4ISAClass
        {
            get { return _injector4ISAClass; }
            set { _injector4ISAClass = value; }
        }

        /// <summary>
        /// Yields null both for a channel that was never set and for a number matching none of the
        /// four channel constants, so callers must handle null rather than expect an exception.
        /// </summary>
        public BoschISAClass ISAClass(int channel)
        {
            switch (channel)
            {
                case ControllerBase.Channel1:
                    return Injector1ISAClass;
                case ControllerBase.Channel2:
                    return Injector2ISAClass;
                case ControllerBase.Channel3:
                    return Injector3ISAClass;
                case ControllerBase.Channel4:
                    return Injector4ISAClass;
            }
            return null;
        }

        /// <summary>
        /// An unknown channel number changes none of the four classes and raises no error.
        /// </summary>
        public void SetISAClass(int channel, BoschISAClass ISAClass)
        {
            switch (channel)
            {
                case ControllerBase.Channel1:
                    Injector1ISAClass = ISAClass;
                    break;
                case ControllerBase.Channel2:
                    Injector2ISAClass = ISAClass;
                    break;
                case ControllerBase.Channel3:
                    Injector3ISAClass = ISAClass;
                    break;
                case ControllerBase.Channel4:
                    Injector4ISAClass = ISAClass;
                    break;
            }
        }

        public CrInjectorBoschPiezo()
        {
        }
    }
}
