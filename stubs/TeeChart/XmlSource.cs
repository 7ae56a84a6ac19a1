// Stand-in for Steema's TeeChart for .NET: only what TenStreamer and the statements it compiles reach. No drawing.
using System;
using System.Xml;
using Steema.TeeChart.Styles;

namespace Steema.TeeChart.Data
{
	/// <summary>
	/// XmlSource adds to a chart the series that an XML document holds:
	/// &lt;chart&gt;&lt;series title="North" type="Line"&gt;&lt;points&gt;&lt;point X="1" Y="10" text="Jan"/&gt;...
	/// </summary>
	public class XmlSource
	{
		readonly Chart chart;

		public XmlSource(Chart chart)
		{
			this.chart = chart;
		}

		/// <summary>
		/// Load parses the lines as one document; malformed XML throws.
		/// </summary>
		public void Load(string[] lines)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(string.Join("\n", lines));

			foreach (XmlElement element in document.DocumentElement.SelectNodes("series"))
			{
				Series series = (Series)Activator.CreateInstance(typeof(Series).Assembly.GetType("Steema.TeeChart.Styles." + element.GetAttribute("type"), true));
				series.Title = element.GetAttribute("title");

				foreach (XmlElement point in element.SelectNodes("points/point"))
				{
					series.XValues.Add(point.HasAttribute("X") ? XmlConvert.ToDouble(point.GetAttribute("X")) : series.XValues.Count);
					series.YValues.Add(XmlConvert.ToDouble(point.GetAttribute("Y")));
					series.Labels.Add(point.GetAttribute("text"));
				}
				chart.Series.Add(series);
			}
		}
	}
}
