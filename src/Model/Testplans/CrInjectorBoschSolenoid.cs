/*
 * A solenoid Bosch injector that adds only copying: Clone uses MemberwiseClone, a shallow copy, so
 * any reference-type fields stay shared between the copy and the original.
 */
using Cascade.Model.DeviceCommunication;
using System;
using System.Xml.Serialization;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Соленоидный инжектор
    /// </summary>
    public class CrInjectorBoschSolenoid : CrInjectorBosch, ICloneable
    {
        public CrInjectorBoschSolenoid()
        {            
        }

        public object Clone()
        {
            return MemberwiseClone() as CrInjectorBoschSolenoid;
        }
    }
}
