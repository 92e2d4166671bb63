// Stand-in for the tester's own calibration (part of the tester-device stand-in, TesterDevice.cs):
// a start request (a command carrying only its start reference) runs the first stage, or the
// second (flow meter) stage once the first has succeeded; a started stage reports itself running
// for about a second, so every reader of the status sees it run, and successful after that.
// Stage states are CalibrationStatus's numbers.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

internal sealed partial class TesterDevice
{
    public int CalibrationState;
    public int CalibrationState2;
    public readonly List<double> CalibrationReferences = new List<double>();
    private DateTime calibrationStageEnd;

    private void StartCalibration(double reference)
    {
        lock (CalibrationReferences) CalibrationReferences.Add(reference);
        if (CalibrationState == 2) CalibrationState2 = 1;
        else CalibrationState = 1;
        calibrationStageEnd = DateTime.UtcNow.AddSeconds(1);
    }

    private void CalibrationStatus(JObject reply)
    {
        if (DateTime.UtcNow >= calibrationStageEnd)
        {
            if (CalibrationState == 1) CalibrationState = 2;
            if (CalibrationState2 == 1) CalibrationState2 = 2;
        }
        reply["state"] = CalibrationState;
        reply["state2"] = CalibrationState2;
    }
}
