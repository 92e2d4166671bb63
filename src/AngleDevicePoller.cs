/*
 * Sends a rotation status command to the device on each poll, copies the reply's angle and
 * secondary reading into public fields, and then notifies subscribers. The constructor sets the
 * polling rate from a stored default and turns polling on, and Poll returns at once while polling
 * is off.
 */
using System;
using System.Threading.Tasks;

using Cascade.Model.DeviceCommunication;
using Cascade.Model;

/// <summary>
/// Polls the rotation sensor once per cycle and raises AngleChanged after every completed poll,
/// including one with no reply.
/// </summary>
public sealed class AngleDevicePoller : DevicePollerBase, IDevicePoller
{
    public double InitialAngleOffset = EmbeddedData.GetDouble(17);

    public double DefaultPollingFrequency = EmbeddedData.GetDouble(39);

    public double Angle = 0;

    public double SecondaryAngle;

    public AngleDevicePoller(DeviceCommunicator communicator) : base(communicator)
    {
        PollingFrequency = DefaultPollingFrequency;

        PollingEnabled = true;
    }

    public event EventHandler AngleChanged;



    private void InvokeMeasureReady()
    {
        // The handler is copied to a local first, so an unsubscribe between the null check and the
        // call cannot leave it null.
        EventHandler handler = AngleChanged;
        if (handler != null)
        {
            handler(this, null);
        }
    }

    public async override Task Poll()
    {
        if (!PollingEnabled)
            return;

        ResetPollingTimeout();

        DorpatRotationStatusComman command = new DorpatRotationStatusComman();

        DorpatRotationStatusResponse Response = await Communicator.SendCommandWaitForResultAsync<DorpatRotationStatusResponse>(command, EmbeddedData.GetInt(58));

        if (Response != null)
        {
            Angle = Response.Angle;
            SecondaryAngle = Response.FrictionCollection;

        }
        else
        {
            // With no reply, Angle drops to 0 but SecondaryAngle keeps the value from the last
            // successful reply.
            Angle = 0;
        }


        InvokeMeasureReady();
    }
}
