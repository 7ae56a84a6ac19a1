// Stand-in for Steema's TeeChart for .NET: only what TenStreamer and the statements it compiles reach. No drawing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Steema.TeeChart.Functions;

namespace Steema.TeeChart.Styles
{
	/// <summary>
	/// Only its default is used.
	/// </summary>
	public enum TreatNullsStyle { }

	/// <summary>
	/// Series holds a title, a colour and its points: X and Y values, and labels.
	/// </summary>
	[Serializable]
	public class Series
	{
		internal SeriesCollection owner;
		public string Title = "";
		public Color Color;
		public List<double> XValues = new List<double>(), YValues = new List<double>();
		public List<string> Labels = new List<string>();
		public Function Function;
		public object DataSource;
		public Axis CustomVertAxis, CustomHorizAxis;

		/// <summary>
		/// ChangeType puts a new series of that type, with the title, colour and points of s, in the place of s in its chart.
		/// </summary>
		public static void ChangeType(ref Series s, Type type)
		{
			Series changed		= (Series)Activator.CreateInstance(type);
			changed.Title		= s.Title;
			changed.Color		= s.Color;
			changed.XValues		= s.XValues;
			changed.YValues		= s.YValues;
			changed.Labels		= s.Labels;
			s.owner[s.owner.IndexOf(s)] = changed;
			s = changed;
		}
	}

	/// <summary>
	/// SeriesCollection tells each of its series where it stands.
	/// </summary>
	[Serializable]
	public class SeriesCollection : Collection<Series>
	{
		protected override void InsertItem(int index, Series item)
		{
			item.owner = this;
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, Series item)
		{
			item.owner = this;
			base.SetItem(index, item);
		}

		public void Clear(bool dispose)
		{
			Clear();
		}
	}

	[Serializable] public class Line : Series { }
	[Serializable] public class FastLine : Series { }
	[Serializable] public class Bar : Series { }
	[Serializable] public class HorizBar : Series { }
	[Serializable] public class Area : Series { }
	[Serializable] public class Points : Series { }
	[Serializable] public class Pie : Series { }
}
