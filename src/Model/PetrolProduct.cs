/*
 * Models the Petrol device as a Product and follows the same pattern as DorpatProduct. The
 * constructor installs Petrol-specific status and extended variable sets. com_lost swaps in fresh
 * sets and calls FadeLedsOff. Poll sends a Triumph status read through ProductBasePoll.
 */
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class PetrolProduct : Product
    {
        #region Public Properties

        /// <summary>
        /// Identifica o aparelho - para casos onde há mais de uma opção de sistema
        /// </summary>
        public override string DeviceName => "Petrol";

        #endregion Public Properties

        #region Public Constructors and Destructors

        public PetrolProduct()
        {
            SystemStatusVariables = new Cascade.Model.SystemStatusVariables.PetrolVariables();
            ExtendedSystemVariables = new Cascade.Model.ExtendedSystemVariables.PetrolVariables();
        }

        #endregion Public Constructors and Destructors

        #region Protected Methods

        protected override void com_lost(object sender, EventArgs e)
        {
            SystemStatusVariables = new Cascade.Model.SystemStatusVariables.PetrolVariables();
            ExtendedSystemVariables = new Cascade.Model.ExtendedSystemVariables.PetrolVariables();
            PartnerCodingJobs().FadeLedsOff();
        }

        #endregion Protected Methods
        
        #region Public Methods

        public async override Task Poll()
        {
            try
            {
                if (!EngineMode())
                {
                    var OldStatus = await ProductBasePoll<TriumphStatusResponse>(new TriumphStatusReadCommand());                   
                }

                // ControlDevice runs on every poll, even when EngineMode() is true and no status
                // read was made.
                ControlDevice();
            }
            catch (Exception ex)
            {
                // An exception from the read or from ControlDevice is logged here instead of being
                // rethrown, so a failed poll still leaves the returned Task completed normally.
                Log(ex, "Falha na validação de poll!");
            }
        }

        #endregion Public Methods
    }
}
