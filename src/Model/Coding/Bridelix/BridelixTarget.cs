/*
 * Holds one Bridelix target's ID, referenced injector, time, response time and graph colour, and
 * round-trips it through XML with XmlSerializer. The XmlInclude list lets C2i, C3i and C4i
 * subclasses be written and read through the base type. As a GraphInterface it offers virtual
 * hooks for graph traces and pulse-offset limits, whose base versions return null and 0, plus a
 * change event for graph consumers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Coding.Valderia;
using Cascade.ViewModel;
using Newtonsoft.Json.Linq;

namespace Cascade.Model.Coding.Bridelix
{
	/// <summary>
	/// XmlSerializer only knows subclasses listed here; serializing or loading a BridelixC2i/C3i/C4i
	/// target fails unless its type is included, and a new subclass needs its own entry.
	/// </summary>
	[XmlInclude(typeof(BridelixC2iTarget))]
	[XmlInclude(typeof(BridelixC3iTarget))]
	[XmlInclude(typeof(BridelixC4iTarget))]
	public class BridelixTarget : GraphInterface
	{
		/// <summary>
		/// Excluded from XML, so after Deserialize this is null until it is assigned again.
		/// </summary>
		[XmlIgnoreAttribute]
		public CodingBase CodgingInfoObject;

		private string targetID;
		[XmlElement("TargetID")]
		public string TargetID
		{
			get
			{
				return targetID;
			}
			set
			{
				targetID = value;
			}
		}

		private string referencedInjector;
		[XmlElement("InjectorReference")]
		public string ReferencedInjector
		{
			get
			{
				return referencedInjector;
			}
			set
			{
				referencedInjector = value;
			}
		}

		private DateTime time;
		[XmlElement("Time")]
		public DateTime Time
		{
			get
			{
				return time;
			}
			set
			{
				time = value;
			}
		}

		private double responseTime;
		[XmlElement("ResponseTime")]
		public double ResponseTime
		{
			get
			{
				return responseTime;
			}
			set
			{
				responseTime = value;
			}
		}

		private string graphColor;
		/// <summary>
		/// Without an XmlElement attribute this public property is still serialized, under the
		/// element name GraphColor.
		/// </summary>
		public string GraphColor
		{
			get
			{
				return graphColor;
			}
			set
			{
				graphColor = value;
			}
		}

		public virtual List<TraceWithBounds> GetGraphTraces()
		{
			return null;
		}

		public event EventHandler GraphItemChanged;
		/// <summary>
		/// Copying the delegate first means a handler unsubscribing after the null check cannot
		/// cause a NullReferenceException; handlers get this as sender and null event args.
		/// </summary>
		public void OnGraphItemChanged()
		{
			EventHandler changed = GraphItemChanged;
			if (changed != null)
				changed(this, null);
		}

		public BridelixTarget()
		{
		}

		/// <summary>
		/// Runtime-only text, set through SetDescription and never written to XML.
		/// </summary>
		[XmlIgnore]
		public string Description { get; private set; }

		public void SetDescription(string description)
		{
			Description = description;
		}

		public virtual double PulseOffsetNegativeLimit(BridelixTargetPulseType ptype)
		{
			return 0;
		}

        public void Serialize(Stream stream)
        {
            // A subclass instance is written under the base root with an xsi:type attribute, which
            // only works for types in the XmlInclude list.
            XmlSerializer serializer = new XmlSerializer(typeof(BridelixTarget));
            serializer.Serialize(stream, this);

        }
        /// <summary>
        /// Returns a new object and leaves this instance untouched; its runtime type follows the
        /// stream's xsi:type.
        /// </summary>
        public BridelixTarget Deserialize(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(BridelixTarget));
            BridelixTarget result = (BridelixTarget)serializer.Deserialize(stream);
            return result;
        }


        public void SetXLimits(double start, double stop)
		{
			// Every call throws NotSupportedException.
			throw new NotSupportedException();
		}

	}
}
