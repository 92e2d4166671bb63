using System;
using Cascade.Model;

namespace Cascade.ViewModel
{
    public partial class FlowChannelViewModel : ViewModel
    {
        private void RefreshResistanceCache(object sender, EventArgs e)
        {
            cachedResistance = InjectorInfoProvider.wxd(SourceResolver.aadr(this));
            PropertyNotifier.uaa(this, StringTable.rnf(42561));
        }

        private void ApplyResistanceCorrection(object sender, EventArgs e)
        {
            emf.aafj(this, new double?(eme.aafh(SourceResolver.aadr(this)) + SourceResolver.aadr(this).ResistanceCorrection));
        }

        private void CacheMdpWidth(object sender, EventArgs e)
        {
            cachedMdpWidth = new double?((double)SourceResolver.aadr(this).MDPWidth);
            PropertyNotifier.uaa(this, StringTable.rnf(42995));
        }

        private void CacheFlowValue(object sender, EventArgs e)
        {
            cachedFlowValue = InjectorConverter.wwt(SourceResolver.aadr(this));
            PropertyNotifier.uaa(this, StringTable.rnf(42811));
        }

        private void RefreshDetectedValue(object sender, EventArgs e)
        {
            // A missing detected value clears the target to null rather than passing null into the
            // conversion.
            if (InstanceHolder310.vmz(SourceResolver.aadr(this)) == null)
                emg.aafl(this, null);
            else
                emg.aafl(this, emh.aafn(InstanceHolder310.vmz(SourceResolver.aadr(this))));
        }

        private void ApplyOptionalReading(object sender, EventArgs e)
        {
            // When live changes are off the reading is cleared to null, so a stale value is never
            // left showing.
            if (LiveChangesEnabled)
            {
                int? _temp_reading = ChannelValueReader2.wvl(SourceResolver.aadr(this));
                // An empty reading becomes a null double instead of zero, keeping "no reading"
                // apart from a real zero.
                emi.aafp(this, (HasValueChecker.wup(ref _temp_reading) ? (double?)ValueExtractor.wun(ref _temp_reading) : null));
            }
            else
                emi.aafp(this, null);
        }

        private void ApplyMeasurementSet(object sender, EventArgs e)
        {
            emm.aafx(this, new double?(eml.aafv(SourceResolver.aadr(this))));
            emo.aagb(this, new double?(emn.aafz(SourceResolver.aadr(this))));
            emk.aaft(this, new double?(emj.aafr(SourceResolver.aadr(this))));
        }

        private void ApplyLiveChanges(object sender, EventArgs e)
        {
            // With live changes off both values keep whatever they last held.
            if (!LiveChangesEnabled)
                return;
            emq.aagf(this, ChannelValueParser.wvh(SourceResolver.aadr(this)));
            emp.aagd(this, InstanceHolder306.vmr(SourceResolver.aadr(this)));
        }

        private void ApplyStatusValue(object sender, EventArgs e)
        {
            els.aaej(this, elr.aaeh(SourceResolver.aadr(this)));
        }

        private void ReadDetectedInjectorKind(object sender, EventArgs e)
        {
            // The kind is stored before the notification below, so a listener reading
            // DetectedInjectorType gets the new text.
            detectedInjectorKind = SingletonHolder74.xwd(SourceResolver.aadr(this));
            eli.aadp(this, cty.wuz(SourceResolver.aadr(this)));
            PropertyNotifier.uaa(this, StringTable.rnf(42842));
        }

        public string DetectedInjectorType
        {
            get
            {
                switch (detectedInjectorKind)
                {
                    case DetectedInjectorTypes.INJECTOR_TYPE_SOLENOID:
                        return emr.aagh();
                    case DetectedInjectorTypes.INJECTRO_TYPE_PIEZO:
                        return ems.aagj();
                    case DetectedInjectorTypes.INJECTOR_TYPE_NOTDEFINED:
                        return emt.aagl();
                    // Any kind outside the three listed cases shows the same text as the
                    // not-defined kind.
                    default:
                        return emt.aagl();
                }
            }

            // The setter does nothing, so the displayed text changes only through
            // detectedInjectorKind and the notification raised after it is read.
            set { }
        }

        private void ApplyFlagState(object parameter)
        {
            // Without this value the flag is left unchanged.
            if (emu.aagn(this) == null)
                return;
            // The flag is set true only when the boolean, as 1 or 0, equals the embedded integer.
            elq.aaef(this, (emv.aagp(this) ? 1 : 0) == EmbeddedData.GetInt(0));
        }
    }
}
