/*
 * Checks the conversion of the sample text chart and XML data, run once by SampleFixture as
 * Program runs it, with ChartPos on, and shared by every test in SampleTests. The tests compare
 * series types, titles, colours and point counts, chart titles, walls, aspect and position, and
 * which lines end up in the log.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using TenCreator;
using Xunit;

namespace TenEditor.Tests
{
	/// <summary>
	/// SampleFixture converts Sample/Chart.txt with Sample/Data.xml once, as a caller does, and loads the template.
	/// </summary>
	public class SampleFixture
	{
		/// <summary>
		/// Sample sits beside the test assembly, so Chart.txt and Data.xml are read from the build
		/// output folder; PartsTests also reads Chart.txt from here.
		/// </summary>
		public static readonly string Folder	= Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample");
		public readonly TChart Chart			= new TChart();
		public readonly ArrayList Log;

		public SampleFixture()
		{
			TenStreamer streamer	= new TenStreamer();
			// ChartPos is set as Program sets it; the check of Left and Top runs with it on.
			streamer.ChartPos		= true;

			Stream template			= streamer.ConvertFile(Path.Combine(Folder, "Chart.txt"), Path.Combine(Folder, "Data.xml"));
			template.Position		= 0;
			Chart.Import.Template.Load(template);
			// The log is kept so the tests can see which lines were not converted.
			Log						= streamer.Log;
		}
	}

	public class SampleTests : IClassFixture<SampleFixture>
	{
		readonly SampleFixture sample;

		public SampleTests(SampleFixture sample)
		{
			this.sample = sample;
		}

		[Fact]
		public void SeriesTakeTheirV3ClassTitleAndColourAndKeepTheirXmlPoints()
		{
			SeriesCollection series = sample.Chart.Series;

			Assert.Equal(3, series.Count);
			Assert.IsType<Line>(series[0]);
			Assert.IsType<Points>(series[1]);
			Assert.IsType<Bar>(series[2]);
			Assert.Equal(new[] { "North", "South", "East" }, new[] { series[0].Title, series[1].Title, series[2].Title });
			Assert.Equal(Color.Red.ToArgb(), series[0].Color.ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), series[1].Color.ToArgb());
			Assert.Equal(Color.Green.ToArgb(), series[2].Color.ToArgb());
			// The counts 3, 2 and 4 come from the points in Data.xml, and the labels of the first
			// series from the text attribute of each point.
			Assert.Equal(new[] { 3, 2, 4 }, new[] { series[0].YValues.Count, series[1].YValues.Count, series[2].YValues.Count });
			Assert.Equal(new[] { "Jan", "Feb", "Mar" }, series[0].Labels);
		}

		[Fact]
		public void ChartTitlesWallsAspectAndPositionAreConverted()
		{
			TChart chart = sample.Chart;

			Assert.Equal("Sales", chart.Header.Text);
			Assert.Equal("Month", chart.Axes.Bottom.Title.Caption);
			Assert.Equal("Units", chart.Axes.Left.Title.Caption);
			Assert.True(chart.Axes.Left.Title.Font.Bold);
			Assert.False(chart.Axes.Bottom.Title.Font.Bold);
			Assert.Equal(Color.White.ToArgb(), chart.Walls.Back.Color.ToArgb());
			Assert.False(chart.Aspect.View3D);
			Assert.Equal(315, chart.Aspect.Elevation);
			Assert.Equal(8, chart.Left);
			Assert.Equal(16, chart.Top);
		}

		[Fact]
		public void LinesWithNoV3CounterpartGoToTheLog()
		{
			// BevelOuter = bvNone has no counterpart and is logged, while View3D = False is
			// converted into Aspect.View3D and so is absent.
			Assert.Contains("BevelOuter = bvNone", sample.Log.ToArray());
			Assert.DoesNotContain("View3D = False", sample.Log.ToArray());
		}
	}
}
