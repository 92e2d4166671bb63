/*
 * Implements a device product that is polled over a DeviceCommunicator. ProductInit attaches the
 * communicator. Once the link is established, the product registers itself as a poller, switches
 * power on and starts a three-second power check timer. Each ProductBasePoll sends a status
 * command, raises a not-ready alert with the device's failed strings when readiness drops, fetches
 * error strings when the device flags them, stores the new status, refreshes the extended status
 * and then raises ProductStatusChanged. Losing the link swaps both status objects for fresh
 * instances, which the timer and event subscribers then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json;

#nullable disable
namespace Cascade.Model
{
  public abstract class Product : DevicePollerBase, ICrTestHost, IDevicePoller
  {
    /// <summary>
    /// Read from embedded data in the constructor and applied to PollingFrequency only when
    /// ProductInit runs.
    /// </summary>
    private double _pollingFrequency;
    private int _systemNotReadyAlertCount;
    /// <summary>
    /// Replaced as a whole on each successful poll, so between polls it holds the previous poll's
    /// values, which the readiness check in ProductBasePoll compares against.
    /// </summary>
    public ProductStatusResponse SystemStatusVariables;
    private System.Windows.Threading.DispatcherTimer _ips3MissingPowerMsg;
    private int _powerMissingCount;
    public ProductFullStatusResponse ExtendedSystemVariables;
    /// <summary>
    /// When true, polls and extended status force door to true, and GetFailedStrings replaces the
    /// device's list with one fixed string.
    /// </summary>
    public bool DebugDoorBit;

    public virtual string DeviceName => "Triumph P8V2";

    public override string BaseDeviceName
    {
      get
      {
        return this.DeviceName;
      }
    }

    /// <summary>
    /// Only an exact match of one of the three full fault strings is translated into localized
    /// resource text; any other input, including one that differs only in spacing, is returned
    /// unchanged.
    /// </summary>
    public string TranslateErrorStringToMessage(string error)
    {
      string qualifiedMessage;
      switch (error)
      {
        case "DS1 Category: 02 Error Code: 366 FaultA Category: 02 Error Code: 366 FaultB Category: 02 Error Code: 366":
          qualifiedMessage = Cascade.Resources.Strings.ResourceManager.GetString("Alarm_Not_Detected_Text");
          break;
        case "DS1 Category: 02 Error Code: 365 FaultA Category: 02 Error Code: 365 FaultB Category: 02 Error Code: 365":
          qualifiedMessage = Cascade.Resources.Strings.ResourceManager.GetString("Low_Pressure_Fault_Text");
          break;
        case "DS1 Category: 08 Error Code: 421 FaultA Category: 01 Error Code: 430 FaultB Category: 02 Error Code: 250":
          qualifiedMessage = Cascade.Resources.Strings.ResourceManager.GetString("FlowmeterComFailure_Text");
          break;
        default:
          return error;
      }
      return qualifiedMessage;
    }

    /// <summary>
    /// Nothing is raised for an empty list or when there are no subscribers; the handler is copied
    /// to a local so an unsubscribe between the check and the call cannot leave it null.
    /// </summary>
    public void OnSystemNotReadyAlert(List<string> ErrosStrings)
    {
      if (ErrosStrings.Count <= 0)
        return;
      StringListEventArgs e = new StringListEventArgs();
      e.Items = ErrosStrings;
      EventHandler systemNotReadyAlert = this.SystemNotReadyAlert;
      if (systemNotReadyAlert == null)
        return;
      systemNotReadyAlert(this, e);
    }

    /// <summary>
    /// Must run before polling starts. The lost handler is removed before it is added, so repeated
    /// calls on the same communicator keep a single lost subscription.
    /// </summary>
    public void ProductInit(DeviceCommunicator comms)
    {
      this.Communicator = comms;
      this.PollingFrequency = this._pollingFrequency;
      this.IsDevicePollingEnabled = true;
      this.Communicator.comms_established += new EventHandler(this.OnDeviceConnected);
      this.Communicator.comms_lost -= new EventHandler(this.com_lost);
      this.Communicator.comms_lost += new EventHandler(this.com_lost);
      this.SystemStatusVariables = new ProductStatusResponse();
      this.ExtendedSystemVariables = new ProductFullStatusResponse();
      this.SystemStatusVariables.door = true;
    }

    public event EventHandler SystemNotReadyAlert;

    /// <summary>
    /// The timer is created on the first connection and reused afterwards; resetting the counter
    /// gives each new connection a fresh two-tick power check.
    /// </summary>
    private void OnDeviceConnected(object sender, EventArgs e)
    {
      this.Communicator.RegisterPoller(this);
      if (this._ips3MissingPowerMsg == null)
      {
        this._ips3MissingPowerMsg = new System.Windows.Threading.DispatcherTimer();
        this._ips3MissingPowerMsg.Interval = new TimeSpan(0, 0, 3);
        this._ips3MissingPowerMsg.Tick += new EventHandler(this.PowerCheckTimer_Tick);
      }
      this.SetPower(true);
      this._powerMissingCount = 0;
      this._ips3MissingPowerMsg.Start();
    }

    public event EventHandler PowerNotDetected;

    public event EventHandler TreeChanged;

    /// <summary>
    /// Trace with power still off: the first tick at 3 s sees count 0 and resends power-on; the
    /// second at 6 s sees count 1, raises PowerNotDetected and stops the timer. A tick that finds
    /// power on just stops it.
    /// </summary>
    private void PowerCheckTimer_Tick(object sender, EventArgs e)
    {
      // mainPowerOn comes from the extended status, which each successful poll refreshes, so
      // this check sees the value from the most recent poll before the tick.
      if (!this.ExtendedSystemVariables.mainPowerOn)
      {
        if (this._powerMissingCount < 1)
        {
          this.SetPower(true);
        }
        else
        {
          EventHandler powerNotDetected = this.PowerNotDetected;
          if (powerNotDetected != null)
            powerNotDetected(this, null);
          this._ips3MissingPowerMsg.Stop();
        }
      }
      else
        this._ips3MissingPowerMsg.Stop();
      ++this._powerMissingCount;
    }

    /// <summary>
    /// Subscribers and the power check see default values from these fresh objects until the next
    /// successful poll.
    /// </summary>
    protected virtual void com_lost(object sender, EventArgs e)
    {
      this.SystemStatusVariables = new ProductStatusResponse();
      this.ExtendedSystemVariables = new ProductFullStatusResponse();
      this.OnProductStatusChanged();
    }

    /// <summary>
    /// Sends "1" for on and "2" for off. The task is kept in a local but not awaited, so this
    /// returns before the device answers.
    /// </summary>
    public virtual void SetPower(bool state)
    {
      DeviceCommand triumphCommand = new DeviceCommand();
      triumphCommand.DeviceName = this.DeviceName;
      triumphCommand.Command = state ? "1" : "2";
      Task<DeviceResponse> task = this.Communicator.SendCommandWaitForResultAsync<DeviceResponse>(triumphCommand, EmbeddedData.GetInt(58));
    }

    /// <summary>
    /// Suffixes each failed string with the base device name so entries name their source device.
    /// </summary>
    private string AppendDeviceId(string text) => text + this.BaseDeviceName;

    /// <summary>
    /// Date and time are joined with a separator and parsed by Convert.ToDateTime under the current
    /// culture; with no response, January 1 of a year read from embedded data is returned instead.
    /// </summary>
    public async Task<DateTime> GetFirmwareDate()
    {
      DeviceCommand command = new DeviceCommand();
      command.DeviceName = StringTable.GetString(50190);
      command.Command = StringTable.GetString(50213);
      RootFirmwareDateResponse response = await this.Communicator.SendCommandWaitForResultAsync<RootFirmwareDateResponse>(command, EmbeddedData.GetInt(58));
      if (response != null)
        return Convert.ToDateTime(response.Date + StringTable.GetString(50181) + response.Time);
      return new DateTime(EmbeddedData.GetInt(122), 1, 1);
    }

    /// <summary>
    /// Yields an empty list when the response is null or the request throws; the exception is only
    /// logged, never rethrown.
    /// </summary>
    public async Task<List<string>> GetFailedStrings()
    {
      List<string> failedStrings = new List<string>();
      DeviceCommand command = new DeviceCommand();
      command.DeviceName = this.DeviceName;
      command.Command = StringTable.GetString(50498);
      try
      {
        TriumphListStringResponse response = await this.Communicator.SendCommandWaitForResultAsync<TriumphListStringResponse>(command, EmbeddedData.GetInt(58));
        if (this.DebugDoorBit)
          response.strings = new List<string>() { StringTable.GetString(50845) };
        if (response != null)
        {
          // Drops one fixed entry before the device name is appended to each remaining string.
          List<string> notExcluded = response.strings.FindAll(s => !string.Equals(s, StringTable.GetString(65533)));
          failedStrings = notExcluded.Select(this.AppendDeviceId).ToList();
        }
      }
      catch (Exception ex)
      {
        ErrorLogger.LogError(this.DeviceName + StringTable.GetString(52325) + ExceptionDescriber.Describe(ex));
      }
      return failedStrings;
    }

    /// <summary>
    /// Unlike the other requests this has no try block, so a failure from the send propagates to
    /// the caller, such as ProductBasePoll.
    /// </summary>
    public async Task GetErrorStrings()
    {
      DeviceCommand command = new DeviceCommand();
      command.DeviceName = StringTable.GetString(58718);
      command.Command = StringTable.GetString(58653);
      TriumphListStringResponse response = await this.Communicator.SendCommandWaitForResultAsync<TriumphListStringResponse>(command, EmbeddedData.GetInt(58));
      if (response == null)
        return;
      // Two fixed entries are filtered out; the alert fires only if anything remains.
      List<string> errors = response.strings.FindAll(s => !string.Equals(s, StringTable.GetString(65502)) && !string.Equals(s, StringTable.GetString(58672)));
      if (errors.Count > 0)
        this.OnSystemNotReadyAlert(errors);
    }

    public event EventHandler NewErrorStringsReceived;

    public event EventHandler ProductStatusChanged;

    /// <summary>
    /// Raised with this as sender and null event args.
    /// </summary>
    public void OnProductStatusChanged()
    {
      EventHandler productStatusChanged = this.ProductStatusChanged;
      if (productStatusChanged == null)
        return;
      productStatusChanged(this, null);
    }

    /// <summary>
    /// A null response or a thrown exception leaves the previous extended status in place.
    /// </summary>
    public async Task GetExtendedStatus()
    {
      DeviceCommand command = new DeviceCommand();
      command.DeviceName = this.DeviceName;
      command.Command = StringTable.GetString(50368);
      try
      {
        ProductFullStatusResponse response = await this.Communicator.SendCommandWaitForResultAsync<ProductFullStatusResponse>(command, EmbeddedData.GetInt(58));
        if (this.DebugDoorBit)
          response.door = true;
        if (response != null)
          this.ExtendedSystemVariables = response;
      }
      catch (Exception ex)
      {
        ErrorLogger.LogError(this.DeviceName + StringTable.GetString(50226) + ExceptionDescriber.Describe(ex));
      }
    }

    /// <summary>
    /// Returns default when polling is disabled, when the request throws (logged) or when no
    /// response arrives; in those cases the stored status and the event are left untouched.
    /// </summary>
    public async Task<TProductStatusResponse> ProductBasePoll<TProductStatusResponse>() where TProductStatusResponse : ProductStatusResponse
    {
      if (!this.IsDevicePollingEnabled)
        return default(TProductStatusResponse);
      DeviceCommand command = new DeviceCommand();
      command.DeviceName = this.DeviceName;
      command.Command = StringTable.GetString(50433);
      ProductStatusResponse response = null;
      try
      {
        response = await this.Communicator.SendCommandWaitForResultAsync<TProductStatusResponse>(command, EmbeddedData.GetInt(58));
      }
      catch (Exception ex)
      {
        ErrorLogger.LogError(this.DeviceName + StringTable.GetString(50558) + ExceptionDescriber.Describe(ex));
      }
      if (response == null)
        return default(TProductStatusResponse);
      if (this.DebugDoorBit)
      {
        response.door = true;
      }
      // Fires only on a transition: the previous status was ready and the new one is not. Further
      // not-ready polls raise nothing until readiness returns.
      if (!response.systemReadyStatus && this.SystemStatusVariables.systemReadyStatus)
      {
        List<string> failedStrings = await this.GetFailedStrings();
        this.OnSystemNotReadyAlert(failedStrings);
      }
      if (response.errorStringAvailable)
        await this.GetErrorStrings();
      // Stored only after the transition check, which must read the previous poll's value.
      this.SystemStatusVariables = response;
      // Refreshed before the change event so subscribers see basic and extended status from the
      // same poll.
      await this.GetExtendedStatus();
      this.OnProductStatusChanged();
      // The response is requested as TProductStatusResponse, so the cast holds.
      return response as TProductStatusResponse;
    }

    /// <summary>
    /// One is stored in the alert count field; DebugDoorBit starts off.
    /// </summary>
    protected Product()
    {
      this._pollingFrequency = EmbeddedData.GetDouble(17);
      this._systemNotReadyAlertCount = 1;
      this._powerMissingCount = 0;
      this.DebugDoorBit = false;
    }
  }
}
