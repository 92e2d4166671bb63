/*
 * Models the Dorpat device as a Product. It installs Dorpat-specific status and extended variable
 * sets, and polls the device with a Triumph status read unless EngineMode() is true, then runs
 * ControlDevice(). When communication is lost, the variable sets are replaced with fresh
 * instances, the same state the constructor sets up, and PartnerCodingJobs().FadeLedsOff() is
 * called.
 */
using Cascade.Model.DeviceCommunication;
using System;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class DorpatProduct : Product
    {
        #region Public Constructors and Destructors

        public DorpatProduct()
        {
            SystemStatusVariables = new Cascade.Model.SystemStatusVariables.DorpatVariables();
            ExtendedSystemVariables = new Cascade.Model.ExtendedSystemVariables.DorpatVariables();
        }

        #endregion Public Constructors and Destructors

        /// <summary>
        /// Identifica o aparelho - para casos onde há mais de uma opção de sistema
        /// </summary>
        public override string DeviceName => "Dorpat";

        #region Protected Methods

        protected override void com_lost(object sender, EventArgs e)
        {
            // Replacing the sets instead of keeping them throws away every value read before the
            // loss, so no stale readings survive until the next successful poll.
            SystemStatusVariables = new Cascade.Model.SystemStatusVariables.DorpatVariables();
            ExtendedSystemVariables = new Cascade.Model.ExtendedSystemVariables.DorpatVariables();
            PartnerCodingJobs().FadeLedsOff();
        }

        #endregion Protected Methods

        #region Public Methods

        public override async Task Poll()
        {
            try
            {
                if (!EngineMode())
                {
                    var OldStatus = await ProductBasePoll<TriumphStatusResponse>(new TriumphStatusReadCommand());
                }

                ControlDevice();
            }
            catch (Exception ex)
            {
                Log(ex, "Falha na validação de poll!");
            }
        }

        #endregion Public Methods
    }
}
