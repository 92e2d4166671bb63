/*
 * Reads a Bridelix code file from a path and turns its commands into model objects. Each public
 * method returns null on null input and otherwise calls Read, so the file is opened and
 * deserialized again on every call. Each method keeps only modules of one type and commands of
 * chosen types, fetching parameters by id through Value and parsing them with the invariant
 * culture. ImportTestPlan appends measurement results to the passed injector's test plan, while
 * the two Build methods return new C2i or C3i target objects.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.Testplans;

internal sealed class TestPlanImporter
{
	/// <summary>
	/// Both null checks come before Read, so a null argument never opens a file. The (int) cast
	/// truncates CODE1, so "250.7" matches a step with pulse width 250.
	/// </summary>
	public CrInjectorBridelix ImportTestPlan(string source, CrInjectorBridelix injector)
	{
		if (injector == null)
		{
			return null;
		}
		if (source == null)
		{
			return null;
		}
		CrTestPlan testPlan = injector.Testplan;
		Cascade.Model.Coding.BridelixTestPlanImport planImport = Read(source);
		foreach (ModuleType module in planImport.Modules)
		{
			if (module.TypeOfModule != "Global parameters")
			{
				continue;
			}
			foreach (CommandType command in module.ModuleCommands)
			{
				if (command.TypeOfCommand != "CREVERIFY")
				{
					continue;
				}
				// A step matches only if its pressure equals CURVECODE, its pulse width equals CODE1
				// read with the invariant culture, and it is a measure step. Without a match the
				// command is skipped.
				CrTestPlanStepMeasure measureStep = testPlan.Steps.Find(step =>
					step.Pressure == int.Parse(Value(command, "CURVECODE"), CultureInfo.InvariantCulture)
					&& step.PulseWidth == (int)double.Parse(Value(command, "CODE1"), CultureInfo.InvariantCulture)
					&& step is CrTestPlanStepMeasure) as CrTestPlanStepMeasure;
				if (measureStep == null)
				{
					continue;
				}
				// Each matching command appends one new result with a single channel 1, so two
				// CREVERIFY commands for the same step give that step two results.
				CrTestPlanStepResult stepResult = new CrTestPlanStepResult();
				stepResult.Channels = new List<FlowChannelMeasurementResult>();
				FlowChannelMeasurementResult channelResult = new FlowChannelMeasurementResult();
				channelResult.ChannelNumber = 1;
				channelResult.InjectorName = StringTable.rnf(23934);
				channelResult.HasResult = true;
				// GREENSTD_LOW (the flow) and INQUSTDLR_HIGH (the overflow) are parsed with the same
				// culture as CODE1, so decimal separators are read the same way.
				channelResult.FlowRate = double.Parse(Value(command, "GREENSTD_LOW"), CultureInfo.InvariantCulture);
				channelResult.OverflowRate = double.Parse(Value(command, "INQUSTDLR_HIGH"), CultureInfo.InvariantCulture);
				stepResult.Channels.Add(channelResult);
				// Results is created only when first needed, and an existing list is kept and
				// appended to.
				measureStep.Results = measureStep.Results ?? new ResultsList();
				measureStep.Results.Add(stepResult);
			}
		}
		// The same injector object comes back, updated in place, even when no command matched a
		// step.
		return injector;
	}

	public BridelixC2iTarget BuildC2iTarget(string source)
	{
		if (source == null)
		{
			return null;
		}
		Cascade.Model.Coding.BridelixTestPlanImport planImport = Read(source);
		BridelixC2iTarget c2iTarget = new BridelixC2iTarget();
		c2iTarget.Targets = new List<Target>();
		foreach (ModuleType module in planImport.Modules)
		{
			if (module.TypeOfModule != "Target definition")
			{
				continue;
			}
			foreach (CommandType command in module.ModuleCommands)
			{
				if (command.TypeOfCommand == "CREVPARSET")
				{
					// If several CREVPARSET commands occur, the last one's value wins; with none,
					// ResponseTime keeps its default.
					c2iTarget.ResponseTime = double.Parse(Value(command, "GRE_MED"), CultureInfo.InvariantCulture);
				}
				// One Target per such command, in file order, with no merging of equal pressures.
				if (command.TypeOfCommand == StringTable.rnf(24183))
				{
					Target target = new Target();
					target.Pressure = int.Parse(Value(command, "TARPR_FAC"), CultureInfo.InvariantCulture);
					target.PilotPulseWidth = double.Parse(Value(command, "SW_VER_C2I"), CultureInfo.InvariantCulture);
					target.MainPulseWidth = double.Parse(Value(command, "SW_VER_HW"), CultureInfo.InvariantCulture);
					c2iTarget.Targets.Add(target);
				}
			}
		}
		return c2iTarget;
	}

	public BridelixC3iTarget BuildC3iTarget(string source)
	{
		if (source == null)
		{
			return null;
		}
		Cascade.Model.Coding.BridelixTestPlanImport planImport = Read(source);
		BridelixC3iTarget c3iTarget = new BridelixC3iTarget();
		foreach (ModuleType module in planImport.Modules)
		{
			if (module.TypeOfModule != "Target definition")
			{
				continue;
			}
			foreach (CommandType command in module.ModuleCommands)
			{
				if (command.TypeOfCommand == "CREVPARSET")
				{
					c3iTarget.ResponseTime = double.Parse(Value(command, "GRE_LOW"), CultureInfo.InvariantCulture);
				}
				// A CREVPARSET command also reaches this check and is skipped here unless its type
				// equals this one.
				if (command.TypeOfCommand != StringTable.rnf(24329))
				{
					continue;
				}
				int pressure = int.Parse(Value(command, "GREENSTD_HIGH"), CultureInfo.InvariantCulture);
				// Points are grouped by pressure: GREENSTD_HIGH values 800, 1200, 800 give two
				// curves, the 800 curve holding two points in file order.
				PressureTargetCurve curve = c3iTarget.Targets.Find(candidate => candidate.Pressure == pressure);
				if (curve == null)
				{
					curve = new PressureTargetCurve();
					curve.Pressure = pressure;
					curve.TargetCurve = new List<TargetCurvePoint>();
					c3iTarget.Targets.Add(curve);
				}
				TargetCurvePoint point = new TargetCurvePoint();
				point.PulseWidth = double.Parse(Value(command, "CODE1"), CultureInfo.InvariantCulture);
				point.Delivery = double.Parse(Value(command, "CODE0"), CultureInfo.InvariantCulture);
				curve.TargetCurve.Add(point);
			}
		}
		return c3iTarget;
	}

	/// <summary>
	/// The Bridelix code file (its system parameters, the modules and their commands).
	/// </summary>
	private static Cascade.Model.Coding.BridelixTestPlanImport Read(string source)
	{
		// The using block closes the stream whether Deserialize returns or throws.
		using (Stream stream = File.OpenRead(source))
		{
			return Cascade.Model.Coding.BridelixTestPlanImport.Deserialize(stream);
		}
	}

	/// <summary>
	/// The value of the command's parameter of that id; a missing parameter throws.
	/// </summary>
	private static string Value(CommandType command, string id)
	{
		// With duplicate ids, the first parameter in the list is used.
		return command.Parameters.Find(parameter => parameter.ID == id).Value;
	}
}
