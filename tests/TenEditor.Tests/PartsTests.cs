/*
 * Tests TenStreamer on small inline text charts, each paired with XML data, by running
 * ConvertStream and loading the returned template into a fresh TChart. PartsFixture converts one
 * chart with custom axes, functions and tools only once, and xUnit hands that same loaded chart to
 * every test in PartsTests, so those tests only read it. The other tests build their own streamer
 * to check added series names, ConfigureChart, character codes in titles, data that fails to load,
 * and the log.
 */
using System.IO;
using System.Text;
using Steema.TeeChart;
using Steema.TeeChart.Functions;
using Steema.TeeChart.Styles;
using Steema.TeeChart.Tools;
using TenCreator;
using Xunit;

namespace TenEditor.Tests
{
	/// <summary>
	/// PartsFixture converts, once, a text chart with custom axes, functions and tools.
	/// </summary>
	public class PartsFixture
	{
		/// <summary>
		/// Three Line series titled A, B and C with no points; the tests reach them by index 0 to
		/// 2, in the order they appear here.
		/// </summary>
		public const string ThreeLines	= "<chart><series title='A' type='Line'/><series title='B' type='Line'/><series title='C' type='Line'/></chart>";
		public readonly TChart Chart;

		public PartsFixture()
		{
			// CustomHorizAxis = 1 names the second custom axis, counted from zero, while
			// DataSource and Series name other series of this same text chart.
			Chart = PartsTests.Convert(new TenStreamer(), @"object TChart1: TChart
  CustomAxes = <
    item
      Horizontal = False
      Title.Caption = 'Stock'
    end
    item
      Horizontal = True
      OtherSide = True
    end>
  object Series1: TLineSeries
    CustomHorizAxis = 1
  end
  object Series2: TLineSeries
    DataSource = Series1
    object TeeFunction1: TCumulative
    end
  end
  object Series3: TLineSeries
    DataSource = Series2
    object TeeFunction2: TAverageTeeFunction
      Period = 2.000000000000000000
    end
  end
  object ChartTool1: TCursorTool
    Series = Series2
  end
  object ChartTool2: TMarksTipTool
  end
end", ThreeLines);
		}
	}

	public class PartsTests : IClassFixture<PartsFixture>
	{
		readonly TChart chart;

		public PartsTests(PartsFixture parts)
		{
			chart = parts.Chart;
		}

		/// <summary>
		/// Convert runs ConvertStream on the text chart and data, and loads the template it returns.
		/// </summary>
		public static TChart Convert(TenStreamer streamer, string textChart, string data)
		{
			// Both strings go in as UTF-8 streams; the template comes back already written, and
			// Load deserializes from the current position, so it is rewound to 0 first.
			Stream template		= streamer.ConvertStream(new MemoryStream(Encoding.UTF8.GetBytes(textChart)), new MemoryStream(Encoding.UTF8.GetBytes(data)));
			TChart chart		= new TChart();
			template.Position	= 0;
			chart.Import.Template.Load(template);
			return chart;
		}

		[Fact]
		public void CustomAxesAreCreatedWithTheirPropertiesAndSeriesReferToThem()
		{
			// Only the Horizontal, OtherSide and Title.Caption lines set in each item are checked;
			// index 1 is the second item, the one Series1 points to.
			Assert.Equal(2, chart.Axes.Custom.Count);
			Assert.False(chart.Axes.Custom[0].Horizontal);
			Assert.Equal("Stock", chart.Axes.Custom[0].Title.Caption);
			Assert.True(chart.Axes.Custom[1].Horizontal);
			Assert.True(chart.Axes.Custom[1].OtherSide);
			Assert.Same(chart.Axes.Custom[1], chart[0].CustomHorizAxis);
		}

		[Fact]
		public void FunctionsAreSetOnTheirSeriesWithPeriodAndDataSource()
		{
			// Series1 has no function object, so Function stays null; TCumulative and
			// TAverageTeeFunction become Cumulative and Average, and each DataSource resolves to
			// the series of that name, here the one before it.
			Assert.Null(chart[0].Function);
			Assert.IsType<Cumulative>(chart[1].Function);
			Assert.Same(chart[0], chart[1].DataSource);
			Assert.IsType<Average>(chart[2].Function);
			Assert.Equal(2.0, chart[2].Function.Period);
			Assert.Same(chart[1], chart[2].DataSource);
		}

		[Fact]
		public void ToolsAreAddedAndACursorToolReachesItsSeries()
		{
			Assert.Equal(2, chart.Tools.Count);
			// ChartTool1 names Series2, which is chart[1]; the tools keep the order they have in
			// the text chart.
			Assert.Same(chart[1], Assert.IsType<CursorTool>(chart.Tools[0]).Series);
			Assert.IsType<MarksTip>(chart.Tools[1]);
		}

		[Fact]
		public void AddedSeriesNamesReplaceTheDefaultOnes()
		{
			// With these names added, SeriesSouth resolves to the second series, index 1, which
			// the Series line of the cursor tool is checked against.
			TenStreamer streamer = new TenStreamer();
			streamer.AddSeriesName("SeriesNorth");
			streamer.AddSeriesName("SeriesSouth");

			TChart renamed = Convert(streamer, @"object TChart1: TChart
  object SeriesNorth: TLineSeries
  end
  object SeriesSouth: TLineSeries
  end
  object ChartTool1: TCursorTool
    Series = SeriesSouth
  end
end", PartsFixture.ThreeLines);

			Assert.Same(renamed[1], ((CursorTool)renamed.Tools[0]).Series);
		}

		[Fact]
		public void ConfigureChartAppliesAStatementOrGivesNullWhenItDoesNotCompile()
		{
			TenStreamer streamer	= new TenStreamer();
			// The statement is written against tChart1; Header.Nothing is no member, so the second
			// call gives null instead of a template.
			MemoryStream template	= streamer.ConfigureChart("tChart1.Header.Text = \"Sales\";");
			TChart configured		= new TChart();
			template.Position		= 0;
			configured.Import.Template.Load(template);

			Assert.Equal("Sales", configured.Header.Text);
			Assert.Null(streamer.ConfigureChart("tChart1.Header.Nothing = 1;"));
		}

		[Fact]
		public void WhenTheDataFailsToLoadEverySeriesOfTheTextChartIsCreatedEmpty()
		{
			// The data stops mid-tag and is malformed XML, yet the three series of Chart.txt still
			// come out with their types, titles and colours, each with no Y values.
			TChart chart		= Convert(new TenStreamer(), File.ReadAllText(Path.Combine(SampleFixture.Folder, "Chart.txt")), "<chart><series");
			SeriesCollection series = chart.Series;

			Assert.Equal(3, series.Count);
			Assert.IsType<Line>(series[0]);
			Assert.IsType<Points>(series[1]);
			Assert.IsType<Bar>(series[2]);
			Assert.Equal(new[] { "North", "South", "East" }, new[] { series[0].Title, series[1].Title, series[2].Title });
			Assert.Equal(System.Drawing.Color.Green.ToArgb(), series[2].Color.ToArgb());
			Assert.All(series, s => Assert.Empty(s.YValues));
		}

		[Fact]
		public void CharacterCodesInTitlesBecomeTheirCharacters()
		{
			// Outside quotes #13#10 becomes CR LF, #9 a tab and #233 é, while #1 inside quotes
			// stays as typed: 'Sales'#13#10'2006' gives "Sales\r\n2006".
			TChart titled = Convert(new TenStreamer(), @"object TChart1: TChart
  Title.Text.Strings = (
    'Sales'#13#10'2006')
  LeftAxis.Title.Caption = 'Item #1'#9
  BottomAxis.Title.Caption = 'Caf'#233
end", PartsFixture.ThreeLines);

			Assert.Equal("Sales\r\n2006", titled.Header.Text);
			Assert.Equal("Item #1\t", titled.Axes.Left.Title.Caption);
			Assert.Equal("Caf\u00e9", titled.Axes.Bottom.Title.Caption);
		}

		[Fact]
		public void WhenALineStopsTheConversionItAndEveryLineAfterItGoToTheLog()
		{
			TenStreamer streamer = new TenStreamer();
			// TGanttSeries stops the conversion at its line, so that line and the three after it
			// reach Log in order, without their indentation.
			Convert(streamer, @"object TChart1: TChart
  object Series1: TGanttSeries
    Title = 'North'
  end
end", PartsFixture.ThreeLines);

			Assert.Equal(new[] { "object Series1: TGanttSeries", "Title = 'North'", "end", "end" }, streamer.Log.ToArray());
		}
	}
}
