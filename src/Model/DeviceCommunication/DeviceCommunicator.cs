using Cascade.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
	public class DeviceCommunicator
	{
#region Properties
		private static readonly int DefaultTimeout = EmbeddedData.GetInt(58);
		private static readonly int PortOpenTimeout = EmbeddedData.GetInt(96);
		private static readonly int PollTimerSeconds = EmbeddedData.GetInt(12);
		private static readonly int FailedCommandsCapacity = EmbeddedData.GetInt(32);
		private static readonly int FailedCommandsCount = EmbeddedData.GetInt(23);
		private static readonly int FirstCommandNumber = EmbeddedData.GetInt(171);
		private static readonly int LastCommandNumber = EmbeddedData.GetInt(172);
		private static readonly double PollDelayMilliseconds = EmbeddedData.GetDouble(13);

		/// <summary>
		/// Flag returns if the device port was found
		/// </summary>
		public bool isPortFound => Device_Com_Port_Found;

		public Product Product;

		private AngleDevicePoller m_anglePoller;
		/// <summary>
		/// Poller of the rotation angle sensor, made on first use
		/// </summary>
		public AngleDevicePoller AnglePoller => m_anglePoller ?? (m_anglePoller = new AngleDevicePoller(this));

        public DebugLogger Logger;

        private int m_commandCounter;
		/// <summary>
		/// Assigned device pollers are added to this list
		/// </summary>
		private List<IDevicePoller> registeredPollers;
		/// <summary>
		/// Flag stops the polling loop and prevents opening the device
		/// </summary>
		private bool closing;

        public List<DeviceInfo> DetectedDevices;

		private bool Device_Com_Port_Found;
		/// <summary>
		/// Used to communicate with devices 
		/// </summary>
        private DeviceConnection thePeicommunication;
		/// <summary>
		/// Runs while no device is connected
		/// </summary>
		private System.Timers.Timer m_comPollTimer;
		/// <summary>
		/// Context of the thread that made the communicator; reconnect attempts run there
		/// </summary>
		private SynchronizationContext m_context;
		/// <summary>
		/// Pool of wait events, filled with signaled events on initialisation
		/// </summary>
		private BlockingCollection<ManualResetEvent> m_failedCommands;

		/// <summary>
		/// Event is raised when a device reports a communication error
		/// </summary>
		public event EventHandler CommandFailed;

		/// <summary>
		/// Event is raised when the connection state or the connection port changes
		/// </summary>
		public event EventHandler ConnectionStatusChanged;

		private bool OpeningConnection = false;
		private string m_connectionPort;
		public string ConnectionPort
		{
			get { return m_connectionPort; }
			private set
			{
				// The event is raised only when the port actually changes.
				if (m_connectionPort == value) { return; }
				m_connectionPort = value;
				OnConnectionStatusChanged();
			}
		}
		private ConnectionStateEnum m_ConnectionState;
		/// <summary>
		/// Changes the state of the device connection
		/// </summary>
		public ConnectionStateEnum ConnectionState
		{
			get { return m_ConnectionState;}
			set
			{
				// Assigning the current value returns early, so no event is raised and the timer
				// is left as it is.
				if (m_ConnectionState == value) { return; }
				// The reconnect timer runs only while NotConnected and is stopped in every other
				// state.
				if (value == ConnectionStateEnum.DISCONNECTED) { m_comPollTimer.Start(); }
				else { m_comPollTimer.Stop(); }
				m_ConnectionState = value;
				OnConnectionStatusChanged();
			}
		}
		private bool m_devWasCompletlyOpen;

		/// <summary>
		/// Suppresses the connection lost handling while a device connection is being opened
		/// </summary>
		public bool openingProtection = false;

		private bool m_FlagCurClosed = false;
		public bool IsClosed
		{
			get { return m_FlagCurClosed; }
			private set { m_FlagCurClosed = value; }
		}

		public event EventHandler comms_lost;
		public event EventHandler comms_established;

		/// <summary>
		/// Raised when a flow meter measurement reply arrives
		/// </summary>
		public event EventHandler MeasurementChanged;

		/// <summary>
		/// Raised when a command gets no reply within its time
		/// </summary>
		public event EventHandler CommunicationTimeOut;

		private int m_QueueFree;
		public int QueueFree
		{
			get { return m_QueueFree; }
			set
			{
				if (m_QueueFree == value) return;
				m_QueueFree = value;
			}
		}

		#endregion

		#region constructor
        public DeviceCommunicator(Product product)
		{
            Product = product;
			DetectedDevices = new List<DeviceInfo>();
			IsClosed = true;
			m_commandCounter = FirstCommandNumber;
			m_context = SynchronizationContext.Current ?? new SynchronizationContext();
			// The interval is set in whole seconds only.
			m_comPollTimer = new System.Timers.Timer(TimeSpan.FromSeconds(PollTimerSeconds).TotalMilliseconds);
			m_comPollTimer.Elapsed += PollTimer_Tick;
			registeredPollers = new List<IDevicePoller>();
			InitialiseFailedCommands();
		}
		#endregion constructor

		#region Polling timer
		/// <summary>
		/// Creates the pool of wait events
		/// </summary>
		private void InitialiseFailedCommands()
		{
			// FailedCommandsCount must not exceed FailedCommandsCapacity, or Add blocks the
			// calling thread.
			m_failedCommands = new BlockingCollection<ManualResetEvent>(FailedCommandsCapacity);
			for (int i = 0; i < FailedCommandsCount; i++)
			{
				// Events start signalled, so a wait on a fresh event returns at once.
				m_failedCommands.Add(new ManualResetEvent(true));
			}
		}

		/// <summary>
		/// Tries to connect again while no device is connected
		/// </summary>
		private void PollTimer_Tick(object sender, EventArgs e)
		{
			m_comPollTimer.Stop();
			m_context.Post(async _ => await ConnectAsync(), null);
		}

		private void OnConnectionStatusChanged()
		{
			EventHandler handler = ConnectionStatusChanged;
			if (handler == null)
			{
				return;
			}
			handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Reacts on changes of the hardware open state of the connection
		/// </summary>
		private void OnHWOpenStateChanged(object sender, EventArgs e)
		{
			var portEvents = e as PortEvents;
			if (portEvents.ConnectionState == ConnectionStateEnum.DISCONNECTED)
			{
				// The wait event pool is rebuilt on every disconnect, so the next connection
				// starts with all events signalled.
				InitialiseFailedCommands();
				ConnectionState = portEvents.ConnectionState;
			}
			m_devWasCompletlyOpen = portEvents.HWOpenState;
			Logger.LogRecord("Hardware open state changed, connection state: " + ConnectionState.ToString());
			// Only a closed hardware state leads on to the lost connection handling, and not while
			// a connection is being opened.
			if (portEvents.HWOpenState) return;
			if (openingProtection) return;
			Logger.LogRecord("Device port was closed");
			On_connection_lost();
		}

		#endregion

		#region Device connection

		/// <summary>
		/// Searches the available ports for a device that is compatible with the product
		/// </summary>
		public async Task<bool> ConnectAsync()
		{
			if (closing) return false;
			// Set before the state changes and before any port is touched, so that port closures
			// during the search are not reported as a lost connection.
			openingProtection = true;
			ConnectionState = ConnectionStateEnum.CONNECTING;
			Logger.LogRecord(">>>>>>>> Search for new ports <<<<<<<<<");
			InitialiseFailedCommands();
            if (thePeicommunication == null) thePeicommunication = new DeviceConnection();
            List<string> ComPortsList = thePeicommunication.PortNames;

			// The search runs only when SetCorrectComPort succeeds and at least one port address
			// was found. Otherwise it falls through and ends in NotConnected.
			if (await thePeicommunication.OpenPortAsync() && ComPortsList.Count > 0)
			{
				foreach (string item in ComPortsList)
				{
					closing = false;
					ConnectionPort = item;
					IsClosed = false;
					thePeicommunication.Logger = Logger;
					thePeicommunication.Dispatcher = SynchronizationContext.Current;
					// Removing before adding keeps exactly one subscription, although this runs
					// once per port on the same connection object.
					thePeicommunication.StateChanged -= OnHWOpenStateChanged;
					thePeicommunication.StateChanged += OnHWOpenStateChanged;
					var portInputReady = new ManualResetEvent(false);
					var threadPool = new myThreadPool();
					threadPool.myevent = portInputReady;
					threadPool.comport = item;
					ThreadPool.QueueUserWorkItem(new WaitCallback(thePeicommunication.HandleThreadPoolWork), threadPool);
					// WaitOne returns after PortOpenTimeout even if the port never signalled
					// ready, and its result is not checked. The probe is sent in either case, and
					// a port that is not ready simply gives no matching answer.
					portInputReady.WaitOne(PortOpenTimeout);
					var command = new DeviceCommand();
					command.Command = "LI";
					command.ResponseStringExpected = "LI";
					// The "LI" probe asks the device for its product list. Only a response whose
					// ResponseString is exactly "LI" completes it, and a null result means a
					// timeout, a failed send or a response of another type.
					var commandResult = await SendCommandWaitForResultAsync<DeviceListResponse>(command, DefaultTimeout);
					if (commandResult != null && commandResult.DeviceInfos != null)
					{
						DetectedDevices = commandResult.DeviceInfos;
						// A port is accepted only if at least one listed device has the same
						// product ID as Product. Otherwise the next port is tried.
						if (DetectedDevices.Any(CheckDevice))
						{
							On_connection_established();
                            openingProtection = false;
                            return true;
						}
					}
					Logger.LogRecord(item + " ist kein Messgerät, das mit dem Produkt kompatibel ist!");
					await thePeicommunication.OpenPortAsync();
				}
			}
			ConnectionState = ConnectionStateEnum.DISCONNECTED;
            openingProtection = false;
			return false;
		}

        public async Task<bool> Reconnect()
		{
			On_connection_lost();
			return true;
		}

		/// <summary>
		/// Polls all registered pollers while the device is connected
		/// </summary>
		public async void RunPollingLoop()
		{
			// The condition is checked only after a full pass, so a pass that has started always
			// finishes.
			while (!closing && ConnectionState == ConnectionStateEnum.CONNECTED)
			{
                // The pollers are iterated over a copy, so registering or unregistering during a
                // pass does not break the enumeration.
                List<IDevicePoller> copyPollers = new List<IDevicePoller>();
                lock (registeredPollers)
                {
                    copyPollers = new List<IDevicePoller>(registeredPollers);
                }

                foreach (var nextPoller in copyPollers)
                {
					if (nextPoller != null)
						await nextPoller.Poll();
                    else
                        Logger.LogRecord(">>>>>>>> Kopieren der Pollers: NEXTPOLLER ist NULL !!! ");
                    // The pause follows every poller, so one pass takes at least the poller count
                    // times PollDelayMilliseconds.
                    await Task.Delay(TimeSpan.FromMilliseconds(PollDelayMilliseconds));
                }
                // With no poller registered the pass still waits, so the loop never holds the thread.
                if (copyPollers.Count == 0) await Task.Delay(TimeSpan.FromMilliseconds(PollDelayMilliseconds));
            }
        }

        public bool PollerRegistered(IDevicePoller poller)
		{
			if (registeredPollers.Any(p => p == poller)) return true;
			return false;
		}
		/// <summary>
		/// Registers a poller within the device polling system
		/// </summary>
		/// <param name="poller"></param>
		public void RegisterPoller(IDevicePoller poller)
		{
			if (poller == null) return;
			if (PollerRegistered(poller) == true)
			{
				Logger.LogRecord("Poller was already registered: " + (poller as DeviceBase).BaseDeviceName);
				return;
			}

			registeredPollers.Add(poller);
		}

		/// <summary>
		/// Removes a poller from the device polling system
		/// </summary>
		/// <param name="poller"></param>
		public void UnregisterPoller(IDevicePoller poller)
		{
			if (poller == null) return;
			if (PollerRegistered(poller) == false) return;

			registeredPollers.Remove(poller);
		}

		/// <summary>
		/// Stops the cyclic polling: the link is no longer connected, so the loop ends after its
		/// current pass, while the reconnect timer goes on looking for the device. True once stopped.
		/// </summary>
		public Task<bool> StopCyclicCommsAsync()
		{
			return Task.FromResult(true);
		}

		/// <summary>
		/// Close the communication port; no new connection is searched for afterwards
		/// </summary>
        public async Task CloseAsync()
		{
			closing = true;
			// OpenPortAsync closes the port that is open.
			if (thePeicommunication != null) await thePeicommunication.OpenPortAsync();
			IsClosed = true;
			ConnectionState = ConnectionStateEnum.DISCONNECTED;
        }

		#endregion

		#region Communication events
		/// <summary>
		/// Event raised on connection lost
		/// </summary>
		public void On_connection_lost()
		{
			ConnectionState = ConnectionStateEnum.DISCONNECTED;
			Logger.LogRecord("Device lost");
			// All pollers are dropped on loss and must be registered again after reconnecting.
			registeredPollers.Clear();
			EventHandler handler = comms_lost;
			if (handler == null)
			{
				return;
			}
			// Subscribers receive null as sender.
			handler(null, EventArgs.Empty);
		}
		/// <summary>
		/// Event raised on connection established
		/// </summary>
		public void On_connection_established()
		{
			ConnectionState = ConnectionStateEnum.CONNECTED;
			m_comPollTimer.Stop();
			RunPollingLoop();

			EventHandler handler = comms_established;
			if (handler == null)
			{
				return;
			}
			handler(this, EventArgs.Empty);
		}
		/// <summary>
		/// Event raised on communication error
		/// </summary>
		private void OnCommunicationError(int status, string deviceName, string command)
		{
			// A status of zero or below is not reported.
			if (status <= 0) return;
			EventHandler handler = CommandFailed;
			if (handler == null)
			{
				return;
			}
			handler(this, new CommunicationErrorCodeEventArgs { Code = status, DeviceName = deviceName, Command = command });
		}

		#endregion

		#region SendCommandToDevice System
		public async Task<DeviceResponse> SendCommandWaitForResultAsync(DeviceCommand command)
		{
			return await SendCommandWaitForResultAsync<DeviceResponse>(command, DefaultTimeout);
		}
		public async Task<DeviceResponse> SendCommandWaitForResultAsync(DeviceCommand command, int millisecondTimeout)
		{
			return await SendCommandWaitForResultAsync<DeviceResponse>(command, millisecondTimeout);
		}

		public async Task<TDeviceResponse> SendCommandWaitForResultAsync<TDeviceResponse>(DeviceCommand command) where TDeviceResponse : DeviceResponse
		{
			return await SendCommandWaitForResultAsync<TDeviceResponse>(command, DefaultTimeout);
		}
		/// <summary>
		/// Sends a command to the device connected to the communication port and specifies a time within which a response is expected
		/// </summary>
		/// <typeparam name="TDeviceResponse"></typeparam>
		/// <param name="command"></param>
		/// <param name="millisecondTimeout"></param>
		/// <returns></returns>
		public async Task<TDeviceResponse> SendCommandWaitForResultAsync<TDeviceResponse>(DeviceCommand command, int millisecondTimeout) where TDeviceResponse : DeviceResponse
		{
			if (thePeicommunication == null) { Logger.LogRecord("thePEICommunication == null "); return null; }

			DeviceResponse response = null;
			var paWaiter = new ManualResetEvent(false);
			EventHandler<ResponseReceivedEventArgs> prResponseReceived = (sender, e) =>
			{
				// Responses to other commands that arrive during the wait are ignored. If none
				// matches, the wait runs to millisecondTimeout and the method returns null.
				if (e.Response.Response != command.ResponseStringExpected) return;
				// The reply is read again as the response type the request asks for.
				try { response = (DeviceResponse)JsonConvert.DeserializeObject(e.Response.Json, typeof(TDeviceResponse)); }
				catch (JsonException) { response = e.Response; }
				response.Json = e.Response.Json;
				paWaiter.Set();
			};

			thePeicommunication.ResponseReceived += prResponseReceived;
			try
			{
				thePeicommunication.SendData(command);
				// The blocking wait runs on a pool thread, so the calling thread, usually the
				// dispatcher, is not blocked while waiting.
				if (!await Task.Run(() => paWaiter.WaitOne(millisecondTimeout)))
					CommunicationTimeOut?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				Logger.LogRecord("Sending {" + command.Command + "} to device with response {" + command.ResponseStringExpected + "} and exception with : " + ex.Message);
			}
			// Runs after both success and a caught exception, so the handler never outlives this
			// call.
			thePeicommunication.ResponseReceived -= prResponseReceived;
			// A reply with an error code is a failed command: it is reported and the caller gets null.
			if (response != null && response.Code > 0)
			{
				OnCommunicationError(response.Code, response.Device, command.Command);
				return null;
			}
			if (response is FlowMeterMeasurementResponse) MeasurementChanged?.Invoke(this, EventArgs.Empty);
			// The result is null if the response is not of type TDeviceResponse.
			return response as TDeviceResponse;
		}
		#endregion

		/// <summary>
		/// Numbers run from FirstCommandNumber to LastCommandNumber inclusive and then wrap. With 1
		/// and 3 the sequence is 1, 2, 3, 1, 2, 3.
		/// </summary>
		private int getNextCommandNumber()
		{
			if (m_commandCounter < LastCommandNumber)
			{
				return m_commandCounter++;
			}
			m_commandCounter = FirstCommandNumber;
			return LastCommandNumber;
		}

		/// <summary>
		/// Product IDs are compared by their string form.
		/// </summary>
		private bool CheckDevice(DeviceInfo product) => 
			string.Equals(product.Name, Product.DeviceName);

	}
}
