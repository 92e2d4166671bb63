/*
 * Gives a polled device its Triumph status objects at construction and again after the link drops.
 * Each poll does nothing unless connected; otherwise it reads status through the base poll and
 * then resets the polling timeout.
 */
using Cascade.Model.DeviceCommunication;
using System;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class TriumphProduct : Product
    {
        public override string DeviceName => "Triumph";

        public TriumphProduct()
        {
            ExtendedSystemVariables = new TriumphFullStatusResponse();
            SystemStatusVariables = new TriumphStatusResponse();
        }

        protected override void com_lost(object sender, EventArgs e)
        {
            base.com_lost(sender, e);
            // Replacing them discards readings from the lost connection.
            ExtendedSystemVariables = new TriumphFullStatusResponse();
            SystemStatusVariables = new TriumphStatusResponse();
        }

        public override async Task Poll()
        {
            if (Communicator.ConnectionState != ConnectionStateEnum.CONNECTED)
            {
                return;
            }

            var sysVars = await ProductBasePoll<TriumphStatusResponse>();

            ResetPollingTimeout();
        }
    }
}
