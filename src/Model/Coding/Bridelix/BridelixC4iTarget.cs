using System.Windows;
using Cascade.Model.Coding.Bosch;
using Cascade.ViewModel;

namespace Cascade.Model.Coding.Bridelix
{
	[System.Xml.Serialization.XmlRoot("BridelixC4iTarget")]
	public class BridelixC4iTarget : BridelixC3iTarget
	{
        public override bool CheckTargetValidity()
        {
            // A target with no curve list is invalid, not an error.
            if (Targets == null)
                return false;

            // Zählvariable für die Anzahl der Kurven mit Punkten
            int filled_curve_count = 0;

            // Auf allen Kurvenelementen prüfen, ob Punkte vorhanden sind
            foreach (PressureTargetCurve target_curve in Targets)
            {
                // A curve with a null point list counts the same as an empty one.
                if (target_curve.TargetCurve == null)
                    continue;

                if (target_curve.TargetCurve.Count > 0)
                {
                    filled_curve_count++;
                }
            }

            // Das Ziel ist gültig, wenn die erwartete Anzahl Kurven gefüllt ist
            return filled_curve_count == EmbeddedData.GetInt(11);
        }
	}
}
