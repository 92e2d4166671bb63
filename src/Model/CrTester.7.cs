using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Settings;

namespace Cascade.Model
{
	public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
	{
		/// <summary>
		/// Polls the tester's test status, copies each transducer's readings onto its injector,
		/// then updates bench state and polling rates from the reported tester state.
		/// </summary>
		private async Task LocalReadStatusCallback(CrTesterReadTestStatusResponse deviceResponse)
		{
			DeviceCommand state = SingletonHolder274.yln();
			SingletonHolder275.ylp(state, "Status");
			SingletonHolder276.ylr(state, "ReadTestStatus");
			DeviceResponse response = await CommunicatorAccessor.abad(this).SendCommandWaitForResultAsync<CrTesterReadTestStatusResponse>(state, EmbeddedData.GetInt(105)).ConfigureAwait(false);
			CrTesterReadTestStatusResponse testStatusResponse = response as CrTesterReadTestStatusResponse;
			if (testStatusResponse != null)
			{
				for (int num = 0; num < InstanceHolder397.vtr(InjectorCollectionProvider.acld(this)); num++)
				{
					// Transducers are numbered from 1, so injector index num pairs with transducer
					// num + 1; a missing transducer yields null.
					TransducerStatus transducerStatus = testStatusResponse.TransducerStatuses.FirstOrDefault((TransducerStatus x) => (int)x.Transducer == num + 1);
					Injector injector = InjectorLookup.ugk(InjectorCollectionProvider.acld(this), num);
					if (transducerStatus != null)
					{
						frf.acpf(injector, fri.acpl(transducerStatus));
						frk.acpp(injector, frj.acpn(transducerStatus));
						frm.acpt(injector, new int?(frl.acpr(testStatusResponse)));
						frh.acpj(injector, new int?(frn.acpv(transducerStatus)));
						injector.PulsePower = fro.acpx(transducerStatus);
						frq.acqb(injector, frp.acpz(transducerStatus));
						frg.acph(injector, (int)frr.acqd(transducerStatus) == 1);
						frt.acqh(injector, frs.acqf(transducerStatus));
						frv.acql(injector, fru.acqj(transducerStatus));
					}
					else
					{
						// With no status for this injector, its flags are cleared and its
						// hydraulic pressure is set to null rather than left at the last value.
						frf.acpf(injector, false);
						frg.acph(injector, false);
						Injector obj = injector;
						int? hydraulicPressure = null;
						frh.acpj(obj, hydraulicPressure);
					}
				}
				// The state is logged only when it differs from the stored one, so the log holds
				// transitions instead of one line per poll.
				if ((int)frw.acqn(this) != (int)frx.acqp(testStatusResponse))
				{
					DebugLogWriter.ubu(this.dbg, "Tester state: " + frx.acqp(testStatusResponse));
				}
				foz.ackt(this, frx.acqp(testStatusResponse));
				CrTesterState currentState = frx.acqp(testStatusResponse);
				// Fault and running states poll pressure at the maximum frequency; idle and
				// unknown states fall back to the minimum.
				switch (currentState)
				{
				case CrTesterState.Done:
					boh.ujw(PollingAccessor.acll(this), value: false);
					if (fqw.acon(this))
					{
						fpx.acmp(this);
					}
					break;
				case CrTesterState.Error:
				case CrTesterState.Running_wait_pressure_shutdown:
				case CrTesterState.PressureError:
				case CrTesterState.MotorError:
					pressurePoller.PollingFrequency = pressurePoller.MaxPollingfrequency;
					boh.ujw(PollingAccessor.acll(this), value: false);
					fry.acqr(this, value: false);
					break;
				case CrTesterState.Idle:
				default:
					fry.acqr(this, value: false);
					PollingFrequency = flowRateHigh;
					pressurePoller.PollingFrequency = pressurePoller.MinPollingfrequency;
					break;
				case CrTesterState.Running_main_pulses:
					if (!frz.acqt(PollingAccessor.acll(this)))
					{
						boh.ujw(PollingAccessor.acll(this), value: true);
					}
					fry.acqr(this, value: true);
					break;
				case CrTesterState.Paused:
				case CrTesterState.Running:
				case CrTesterState.Running_wait_motor:
				case CrTesterState.Running_wait_voltage:
				case CrTesterState.Running_wait_pressure:
				case CrTesterState.Running_prepare_pulses:
					pressurePoller.PollingFrequency = pressurePoller.MaxPollingfrequency;
					fry.acqr(this, value: true);
					break;
				// Results_ok leaves polling and flags as they are.
				case CrTesterState.Results_ok:
					break;
				}
				fsb.acqx(this, fsa.acqv(testStatusResponse));
				// When no earlier value is stored, the delta is taken against 0, so the first
				// status adds its whole value to sequenceId; for example a stored 10 and a
				// reported 14 add 4.
				int statusDelta = frl.acpr(testStatusResponse) - (fsc.acqz(this).HasValue ? fsc.acqz(this).Value : 0);
				fsd.acrb(this, new int?(frl.acpr(testStatusResponse)));
				// A smaller reported value gives a negative delta, and the uint cast then wraps
				// sequenceId.
				sequenceId += (uint)statusDelta;
				fsf.acrf(this, fse.acrd(testStatusResponse));
				fsh.acrj(this, fsg.acrh(testStatusResponse));
				fsj.acrn(this, fsi.acrl(testStatusResponse));
				fsl.acrr(this, fsk.acrp(testStatusResponse));
				fsm.acrt(this, (int)frx.acqp(testStatusResponse) == EmbeddedData.GetInt(22));
				DeviceSessionStarter.aclb(this);
			}
		}

		private async Task<bool> LocalStartTestCommandAsync()
		{
			// sequenceId is reset here so that status deltas count from the start of this test.
			sequenceId = 0u;
			currentInjector = fpv.acml(this);
			DeviceCommand deviceCommand = SingletonHolder274.yln();
			SingletonHolder275.ylp(deviceCommand, "TestWrite");
			SingletonHolder276.ylr(deviceCommand, "StartTest");
			// Polling is stopped while StartTest is sent and resumed only when the condition
			// checked below holds.
			boh.ujw(PollingAccessor.acll(this), value: false);
			DeviceResponse deviceResponse = await SingletonHolder290.ymt(CommunicatorAccessor.abad(this), deviceCommand, EmbeddedData.GetInt(105));
			if (fqw.acon(this))
			{
				boh.ujw(PollingAccessor.acll(this), value: true);
			}
			// A null response or a nonzero code counts as failure.
			if (deviceResponse == null || (int)fsn.acrv(deviceResponse) != 0)
			{
				return false;
			}
			return true;
		}

		private async Task<bool> LocalPrepareTestCommandAsync(List<SoftwareSetting> softwareSettings)
		{
			DoorClosedDetectionCommand prepareCommand = fso.acrx();
			SingletonHolder275.ylp(prepareCommand, "PrepareTest");
			SingletonHolder276.ylr(prepareCommand, "PrepareTest");
			// The option is taken from the first software setting whose identifier starts with the
			// given prefix.
			fsp.acrz(prepareCommand, (bool)cqu.wor(SettingFinder.umc(softwareSettings, (SoftwareSetting item) => item.Identifier.ToString().StartsWith(fsq.acsb(fsp.prep_test_pulses_all_injectors)))));
			DeviceResponse deviceResponse = await SingletonHolder290.ymt(CommunicatorAccessor.abad(this), prepareCommand, EmbeddedData.GetInt(105));
			if (deviceResponse == null || (int)fsn.acrv(deviceResponse) != 0)
			{
				return false;
			}
			return true;
		}
	}
}
