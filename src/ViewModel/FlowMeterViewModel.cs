/*
 * Keeps one flow channel per injector of a CrTester and keeps those channels in line with the
 * current test plan step, step results and a shared flow scale. Assigning CrTester rebuilds the
 * channel list and subscribes to each channel's FlowRatesChanged event. That handler recomputes
 * MaxFlow, which the MaxFlow setter then pushes to every channel. Setting CurrentTestPlanItem,
 * ShowMiddleValues or the debug options copies the step's coding, overflow and flow bounds onto
 * the channels. ShowResult and ClearAllChannels write or reset the measured values. Before
 * CrTester is set, FlowChannels is an empty collection, so the loops over it do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cascade.Model;

namespace Cascade.ViewModel
{
	public class FlowMeterViewModel : ViewModel
	{
		#region CrTester

		private CrTester crTester;

		public CrTester CrTester
		{
			get => crTester;
			set
			{
				var hasValue = value != null;
				crTester = value;

				// A null tester is stored, but the existing channels stay as they are.
				if (!hasValue) return;

				this.FlowChannels = new ObservableCollection<FlowChannelViewModel>();

				// Channels are numbered from 1, so injector at index 0 becomes channel 1. Target
				// and measured values start visible until a step decides otherwise.
				for (var index = 0; index < value.Injectors.Count(); index++)
				{
					var channel = new FlowChannelViewModel();
					channel.ChannelNumber = index + 1;
					// crTester was already assigned above, so this reads the injector list of the
					// new value.
					channel.Injector = this.CrTester.Injectors[index];
					channel.CrTester = value;
					channel.ShowTargetValues = true;
					channel.ShowMeasuredValues = true;
					channel.FlowRatesChanged += this.OnChannelFlowValuesChanged;
					this.FlowChannels.Add(channel);
				}

				// Set after the channels exist, so the setter reaches each new channel.
				this.InjectorLiveChangesEnabled = true;
			}
		}

		#endregion

		#region PiezoEnergyMode

		private bool piezoEnergyMode;

		public bool PiezoEnergyMode
		{
			get => piezoEnergyMode;
			set
			{
				piezoEnergyMode = value;
				this.NotifyOfPropertyChange(() => this.PiezoEnergyMode);
			}
		}

		#endregion

		#region ArePiezoControlsVisible

		private bool arePiezoControlsVisible;

		public bool ArePiezoControlsVisible
		{
			get => arePiezoControlsVisible;
			set
			{
				arePiezoControlsVisible = value;
				this.NotifyOfPropertyChange(() => this.ArePiezoControlsVisible);
			}
		}

		#endregion

		#region AreISAClassesVisible

		private bool areIsaClassesVisible;

		public bool AreISAClassesVisible
		{
			get => areIsaClassesVisible;
			set
			{
				areIsaClassesVisible = value;
				this.NotifyOfPropertyChange(() => this.AreISAClassesVisible);
			}
		}

		#endregion

		#region PiezoText

		private string piezoText;

		public string PiezoText
		{
			get => piezoText;
			set
			{
				piezoText = value;
				this.NotifyOfPropertyChange(() => this.PiezoText);
			}
		}

		#endregion

		#region PiezoUnit

		private string piezoUnit;

		public string PiezoUnit
		{
			get => piezoUnit;
			set
			{
				piezoUnit = value;
				this.NotifyOfPropertyChange(() => this.PiezoUnit);
			}
		}

		#endregion

		#region MaxFlow

		private double maxFlow;

		public double MaxFlow
		{
			get => maxFlow;
			set
			{
				maxFlow = value;
				this.NotifyOfPropertyChange(() => this.MaxFlow);
				// Channels added later get this value only on the next assignment.
				foreach (var channel in FlowChannels)
					channel.MaxFlow = MaxFlow;
			}
		}

		#endregion

		#region FlowChannels

		private ObservableCollection<FlowChannelViewModel> flowChannels;

		public ObservableCollection<FlowChannelViewModel> FlowChannels
		{
			get => flowChannels;
			set
			{
				flowChannels = value;
				this.NotifyOfPropertyChange(() => this.FlowChannels);
			}
		}

		#endregion

		#region InjectorLiveChangesEnabled

		private bool injectorLiveChangesEnabled;

		public bool InjectorLiveChangesEnabled
		{
			get => injectorLiveChangesEnabled;
			set
			{
				// Forwards the flag to every current channel. Unlike the other setters, it raises
				// no change notification.
				foreach (var flowChannelViewModel in this.FlowChannels)
					flowChannelViewModel.LiveChangesEnabled = value;

				injectorLiveChangesEnabled = value;
			}
		}

		#endregion

		#region TesterFlowmeterVisible

		private bool testerFlowmeterVisible;

		// Whether the tester's own flow meter is shown while injectors charge and discharge.
		public bool TesterFlowmeterVisible
		{
			get => testerFlowmeterVisible;
			set
			{
				testerFlowmeterVisible = value;
				this.NotifyOfPropertyChange(() => this.TesterFlowmeterVisible);
			}
		}

		#endregion

		#region ShowMiddleValues

		private bool showMiddleValues;

		public bool ShowMiddleValues
		{
			get => showMiddleValues;
			set
			{
				showMiddleValues = value;
				this.NotifyOfPropertyChange(() => this.ShowMiddleValues);
				// UpdateFlowChannelsConf reads CurrentTestPlanItem without a null check, so it only
				// runs once a step is set; setting a step applies this value later.
				if (this.CurrentTestPlanItem != null)
					this.UpdateFlowChannelsConf();
			}
		}

		#endregion

		#region CurrentTestPlanItem

		private TestPlanStepViewModel currentTestPlanItem;

		public TestPlanStepViewModel CurrentTestPlanItem
		{
			get => currentTestPlanItem;
			set
			{
				currentTestPlanItem = value;

				// A null step leaves the channels configured for the previous step.
				if (currentTestPlanItem != null)
				{
					foreach (var channel in this.FlowChannels)
					{
						// The step's targets are its flow bounds; its measured values show with its result.
						channel.ShowTargetValues = this.CurrentTestPlanItem.FlowBounds != null;
						channel.ShowMeasuredValues = this.CurrentTestPlanItem.ShowResult;
						this.UpdateFlowChannelsConf();
					}
				}

				this.NotifyOfPropertyChange(() => this.CurrentTestPlanItem);
			}
		}

		#endregion

		#region ClearAllChannels

		/// <summary>
		/// Resets only the measured values; bounds and visibility flags stay.
		/// </summary>
		public void ClearAllChannels()
		{
			foreach (var flowChannel in this.FlowChannels)
			{
				flowChannel.FlowRate = null;
				flowChannel.OverflowRate = null;
				flowChannel.ReponseTime = null;
			}
		}

		#endregion

		/// <summary>
		/// Starts with no channels; they are created when CrTester is assigned.
		/// </summary>
		public FlowMeterViewModel()
		{
			this.FlowChannels = new ObservableCollection<FlowChannelViewModel>();
		}

		public FlowMeterViewModel(int channelCount)
			: this()
		{
			this.FlowChannels = new ObservableCollection<FlowChannelViewModel>();
		}

		/// <summary>
		/// Multiples of 5 are returned unchanged; other values are lifted to the next multiple. For
		/// example, 12 gives 12 % 5 = 2 and then 5 - 2 + 12 = 15, and 7.3 gives 5 - 2.3 + 7.3 = 10.
		/// </summary>
		private int RoundUpToFive(double a) => (a % 5).Equals(0.0d) ? (int)a : (int)(5 - a % 5 + a);

		private void OnChannelFlowValuesChanged(object a, EventArgs b)
		{
			// Without a step there are no upper bounds to include, so the scale is left unchanged.
			if (this.CurrentTestPlanItem == null) return;

			var allMichFflowValues = new List<double?>();

			// The ?. operator and Max over nullable values skip channels that have no bounds or no
			// flow rate.
			allMichFflowValues.Add(this.FlowChannels.Max(x => x.FlowBounds?.Max()));
			allMichFflowValues.Add(this.FlowChannels.Max(x => x.FlowRate));
			// The step contributes whichever is larger: its flow or its overflow upper bound.
			allMichFflowValues.Add(this.CurrentTestPlanItem.FlowUpperBound > this.CurrentTestPlanItem.OverflowUpperBound ? this.CurrentTestPlanItem.FlowUpperBound : this.CurrentTestPlanItem.OverflowUpperBound);

			// Max over nullable values ignores nulls, so .Value needs at least one of the three
			// candidates to be non-null.
			var maxFlowValue = this.RoundUpToFive(allMichFflowValues.Max().Value);

			// The scale is five times the rounded peak, and never less than 10. For a peak of 12,
			// 15 * 5 = 75; a peak of 0 rounds to 0 and gives 10.
			MaxFlow = maxFlowValue * 5 < 10
				? 10 : maxFlowValue * 5;
		}

		/// <summary>
		/// Requires CurrentTestPlanItem to be non-null, so callers check it first.
		/// </summary>
		private void UpdateFlowChannelsConf()
		{
			foreach (var channel in this.FlowChannels)
			{
				channel.CodingBounds = this.CurrentTestPlanItem.CodingBounds;
				channel.OverflowBounds = this.CurrentTestPlanItem.OverflowBounds;
				// Set before FlowBounds, which reads it.
				channel.ShowMiddleValues = this.ShowMiddleValues;
				channel.FlowBounds = this.CurrentTestPlanItem.FlowBounds;
			}
		}

		/// <summary>
		/// Reapplies the step configuration so that channels refresh what they show. With no step
		/// set, it does nothing.
		/// </summary>
		public override void OnDebugOptionsVisibleChanged()
		{
			if (this.CurrentTestPlanItem == null) return;

			this.UpdateFlowChannelsConf();
		}

		/// <summary>
		/// Shows the channel results of a test step result on the flow channels.
		/// </summary>
		/// <param name="resultViewModel">The test step result.</param>
		public void ShowResult(TestPlanStepResultViewModel resultViewModel)
		{
			// Channel at index i is matched with the result whose ChannelNumber is i + 1.
			for (var channelIndex = 0; channelIndex < this.FlowChannels.Count; ++channelIndex)
			{
				FlowChannelViewModel channel;
				Cascade.Model.FlowChannelMeasurementResult current;
				bool hasValue;

				current = resultViewModel.Channels.Find(a => a.ChannelNumber == channelIndex + 1);
				hasValue = current != null;
				channel = this.FlowChannels[channelIndex];

				if (hasValue)
				{
					// A result entry without HasResult leaves the channel's earlier values
					// untouched.
					if (current.HasResult)
					{
						channel.FlowRate = current.FlowRate;
						channel.OverflowRate = current.OverflowRate;
						channel.ReponseTime = current.ResponseTime;
					}
				}
				else
				{
					// With no result for the channel, its flow rates are cleared; the response time
					// stays.
					channel.FlowRate = null;
					channel.OverflowRate = null;
				}
			}
		}

		/// <summary>
		/// Plain auto-properties that raise no change notification.
		/// </summary>
		public bool CanStart { get; set; }
		public bool IsLensHeadConnected { get; set; }
		public string Status { get; set; }
		public string TimeConditionCompare { get; set; }
	}
}
