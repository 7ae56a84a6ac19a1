// Stand-in for Steema's TeeChart for .NET: only what TenStreamer and the statements it compiles reach. No drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Steema.TeeChart.Styles;
using Steema.TeeChart.Tools;

namespace Steema.TeeChart
{
	/// <summary>
	/// TChart is the chart a program holds: each member reaches its Chart, which a template load replaces.
	/// </summary>
	public class TChart
	{
		internal Chart chart = new Chart();
		public readonly TemplateAccess Export, Import;

		public TChart()
		{
			Export = Import = new TemplateAccess(this);
		}

		public Chart Chart => chart;
		public SeriesCollection Series => chart.Series;
		public Series this[int index] => chart.Series[index];
		public List<Tool> Tools => chart.Tools;
		public Axes Axes => chart.Axes;
		public Title Header => chart.Header;
		public Title SubHeader => chart.SubHeader;
		public Title Footer => chart.Footer;
		public Title SubFooter => chart.SubFooter;
		public Aspect Aspect => chart.Aspect;
		public Walls Walls => chart.Walls;
		public int Left { get => chart.Left; set => chart.Left = value; }
		public int Top { get => chart.Top; set => chart.Top = value; }
	}

	/// <summary>
	/// Export and Import of a TChart both reach its Template.
	/// </summary>
	public class TemplateAccess
	{
		public readonly Template Template;

		internal TemplateAccess(TChart owner)
		{
			Template = new Template(owner);
		}
	}

	/// <summary>
	/// Template writes the whole Chart to a stream, and puts what a stream holds in its place.
	/// </summary>
	public class Template
	{
		readonly TChart owner;

		internal Template(TChart owner)
		{
			this.owner = owner;
		}

		public void Save(Stream stream)
		{
			new BinaryFormatter().Serialize(stream, owner.chart);
		}

		public void Load(Stream stream)
		{
			owner.chart = (Chart)new BinaryFormatter().Deserialize(stream);
		}
	}

	/// <summary>
	/// Chart holds the whole state of a chart.
	/// </summary>
	[Serializable]
	public class Chart
	{
		public readonly SeriesCollection Series = new SeriesCollection();
		public readonly List<Tool> Tools = new List<Tool>();
		public readonly Axes Axes = new Axes();
		public readonly Title Header = new Title(), SubHeader = new Title(), Footer = new Title(), SubFooter = new Title();
		public readonly Aspect Aspect = new Aspect();
		public readonly Walls Walls = new Walls();
		public int Left, Top;
	}

	[Serializable]
	public class Title
	{
		public string Text = "";
		public readonly ChartFont Font = new ChartFont();
	}

	[Serializable]
	public class ChartFont
	{
		public bool Bold;
	}

	[Serializable]
	public class Axes
	{
		public readonly Axis Left = new Axis(), Right = new Axis(), Top = new Axis(), Bottom = new Axis(), Depth = new Axis(), DepthTop = new Axis();
		public readonly List<Axis> Custom = new List<Axis>();
	}

	[Serializable]
	public class Axis
	{
		public readonly AxisTitle Title = new AxisTitle();
		public bool Horizontal, OtherSide;
	}

	[Serializable]
	public class AxisTitle
	{
		public string Caption = "";
		public readonly ChartFont Font = new ChartFont();
	}

	[Serializable]
	public class Walls
	{
		public readonly Wall Left = new Wall(), Right = new Wall(), Bottom = new Wall(), Back = new Wall();
	}

	[Serializable]
	public class Wall
	{
		public Color Color;
	}

	[Serializable]
	public class Aspect
	{
		public bool View3D = true;
		public int Elevation;
	}
}
