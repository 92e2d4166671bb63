using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.Testplans;

internal sealed class TestPlanImporter
{
	/// <summary>
	/// Finds the CREVERIFY command of the "Global parameters" module and attaches a flow channel
	/// result to the measure step it names. Returns null when either argument is null; otherwise
	/// returns the same injector, changed in place.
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
		CrTestPlan testPlan = InjectorAccessor.uae(injector);
		BridelixTestPlanImport planImport = hqs.agod(fyl.addr(source));
		foreach (ModuleType module in hqu.agoh(planImport))
		{
			if (hrt.agqf(module) != "Global parameters")
			{
				continue;
			}
			foreach (CommandType command in hqy.agop(module))
			{
				if (hrv.agqj(command) != "CREVERIFY")
				{
					continue;
				}
				// A step matches only if its name equals CURVECODE, its number equals CODE1 read
				// with the shared culture, and it is a measure step. Without a match the command
				// is skipped.
				CrTestPlanStepMeasure measureStep = edk.znt(StepListProvider.xgn(testPlan), step =>
					ddd.xnh(step) == InstanceHolder148.vam(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "CURVECODE")))
					&& ValueConverter.uam(step) == (int)ebn.zjz(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "CODE1")), CultureInfoProvider.ttw())
					&& step is CrTestPlanStepMeasure) as CrTestPlanStepMeasure;
				if (measureStep == null)
				{
					continue;
				}
				// A new result is built for each matching command, so the step's result list grows
				// by one each time.
				CrTestPlanStepResult stepResult = ResultFactory2.aaah();
				ResultChannelsSetter.aaan(stepResult, ChannelListFactory.zyz());
				FlowChannelMeasurementResult channelResult = ResultFactory.wvb();
				ResultNameCopier.wvx(channelResult, 1);
				cua.wvd(channelResult, StringTable.rnf(23934));
				ResultFlagCopier.aden(channelResult, true);
				// GREENSTD_LOW and INQUSTDLR_HIGH are parsed with the same culture provider as
				// CODE1, so decimal separators are read the same way.
				cug.wvp(channelResult, ebn.zjz(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "GREENSTD_LOW")), CultureInfoProvider.ttw()));
				ResultRateCopier.wvf(channelResult, ebn.zjz(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "INQUSTDLR_HIGH")), CultureInfoProvider.ttw()));
				ListAppender2.wvz(bjr.uaq(stepResult), channelResult);
				daf.xhn(measureStep, dae.xhl());
				dah.xhr(bjq.uao(measureStep), stepResult);
			}
		}
		return injector;
	}

	/// <summary>
	/// Returns null for a null source. Any number of target commands may each add one target to the
	/// list.
	/// </summary>
	public BridelixC2iTarget BuildC2iTarget(string source)
	{
		if (source == null)
		{
			return null;
		}
		BridelixTestPlanImport planImport = hqs.agod(fyl.addr(source));
		BridelixC2iTarget c2iTarget = hod.agiz();
		hrw.agql(c2iTarget, NotificationArgsFactory.agmt());
		foreach (ModuleType module in hqu.agoh(planImport))
		{
			if (hrt.agqf(module) != "Target definition")
			{
				continue;
			}
			foreach (CommandType command in hqy.agop(module))
			{
				// A later CREVPARSET command overwrites the value set by an earlier one.
				if (hrv.agqj(command) == "CREVPARSET")
				{
					hlf.agdd(c2iTarget, ebn.zjz(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "GRE_MED")), CultureInfoProvider.ttw()));
				}
				if (hrv.agqj(command) == StringTable.rnf(24183))
				{
					Target target = hoj.agjl();
					hok.agjn(target, InstanceHolder148.vam(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "TARPR_FAC"))));
					hom.agjr(target, NumberValueConverter.aeuf(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "SW_VER_C2I"))));
					hon.agjt(target, NumberValueConverter.aeuf(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "SW_VER_HW"))));
					hoq.agjz(hoi.agjj(c2iTarget), target);
				}
			}
		}
		return c2iTarget;
	}

	/// <summary>
	/// Target points are grouped by their GREENSTD_HIGH pressure. The first command at a new
	/// pressure creates and adds that curve, and later ones with the same pressure add points to
	/// it.
	/// </summary>
	public BridelixC3iTarget BuildC3iTarget(string source)
	{
		if (source == null)
		{
			return null;
		}
		BridelixTestPlanImport planImport = hqs.agod(fyl.addr(source));
		BridelixC3iTarget c3iTarget = hmf.agfd();
		foreach (ModuleType module in hqu.agoh(planImport))
		{
			if (hrt.agqf(module) != "Target definition")
			{
				continue;
			}
			foreach (CommandType command in hqy.agop(module))
			{
				if (hrv.agqj(command) == "CREVPARSET")
				{
					// This uses GRE_LOW, whereas the C2i target reads GRE_MED.
					hlf.agdd(c3iTarget, ebn.zjz(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "GRE_LOW")), CultureInfoProvider.ttw()));
				}
				if (hrv.agqj(command) != StringTable.rnf(24329))
				{
					continue;
				}
				int pressure = InstanceHolder148.vam(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "GREENSTD_HIGH")));
				PressureTargetCurve curve = TargetCurveFinder.agfz(hmp.agfx(c3iTarget), candidate => CurvePressureReader.aggn(candidate) == pressure);
				if (curve == null)
				{
					curve = CurveFactory.aghb();
					CurvePressureSetter.aghd(curve, pressure);
					CurveStateSetter.aghh(curve, CurveStateFactory.aghf());
					CurveCommitter.aghr(hmp.agfx(c3iTarget), curve);
				}
				TargetCurvePoint point = CurvePointListFactory.aghj();
				CurveLabelSetter.aghn(point, ebn.zjz(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "CODE1")), CultureInfoProvider.ttw()));
				CurvePointAdder.aghl(point, ebn.zjz(hrc.agox(hrb.agov(hra.agot(command), parameter => hrz.agqr(parameter) == "CODE0")), CultureInfoProvider.ttw()));
				CurveTargetSetter.aghp(CurvePointAccessor.agar(curve), point);
			}
		}
		return c3iTarget;
	}
}
