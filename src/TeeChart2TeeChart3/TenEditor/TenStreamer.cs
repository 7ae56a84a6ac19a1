using System;
using System.IO;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using Steema.TeeChart;
using Steema.TeeChart.Data;
using Steema.TeeChart.Styles;
using System.Runtime.Remoting;
using System.Reflection;


////////////////////////////////////////////////////////////////////////////////
//
// Description:  The TenStreamer class is designed to allow customers to 
//               convert TeeChart Pro v2.0 Chart Editor templates into version
//               3.0 templates.
//
////////////////////////////////////////////////////////////////////////////////

namespace TenCreator
{
	public class TenStreamer
	{
		// Dynamic Compilation/Execution constants
		const int NoOrErrorRetValue = -1;
		// A converted line compiles only as a property path set to one plain value
		const string PropertyLine = @"^[\w.\[\]]+\s*=\s*(-?[\d.]+(E[+-]?\d+)?|\w+|System\.Drawing\.Color\.(\w+|FromArgb\(\d+, \d+, \d+\))|tChart1(\.Axes\.Custom)?\[\d+\]|""([^""\\]|\\u[0-9a-f]{4})*"")$";
		static StringBuilder errMsg = new StringBuilder();

		// Variables
		TChart					chart;
		public TreatNullsStyle	NullStyle;
		public Boolean			ChartPos;			// Chart position (Left and Top) is copied from text file
		public ArrayList		Log;				// Lines that could not be converted from the text file
		ArrayList				SeriesNames;		// List of string that contains the new Series Names
		string					OriginalObject;
		string					CurrentObject = "TChart";
		string					ParentObject;
		int						SeriesIndex = -1;
		int						ToolIndex = -1;
		int						AxisIndex = -1;


		StringBuilder codeHeader;
		StringBuilder codeFooter;
		System.CodeDom.Compiler.CompilerParameters compilerParams;
		Hashtable equivalencesHash;

		StringBuilder codeText1;
		MemoryStream  stream;

		///////////////////////////////////////////////////////////////////////
		// Initialization
		///////////////////////////////////////////////////////////////////////
 


		/// <summary>
		/// TenStreamer constructor.  Performs all initialization necessary.
		/// </summary>
		public TenStreamer()
		{
			CreateHashTable();
			InitializeCompilerParameters();
			InitializeCode();

			// need a chart to stream
			chart = new TChart();
			ChartPos = false;
			NullStyle = default(TreatNullsStyle);

			Log				= new ArrayList(); //Accumulate all the objects that could not be recognized by us
			SeriesNames		= new ArrayList();
			CurrentObject	= "TChart";
			ParentObject	= "";
			SeriesIndex		= -1;
			ToolIndex		= -1;
			AxisIndex		= -1;
		}

		/////////////////////////////////////////////////////////////////////
		// Public functions
		/////////////////////////////////////////////////////////////////////

		/// <summary>
		/// ConvertStream takes the production chart in TeeChart 2 Chart Editor format,
		/// reads in the chart data and converts it to
		/// TeeChart 3 Editor Chart Format. 
		/// </summary>
		/// <param name="textChart"> The production chart</param>
		/// <param name="dataFile"> The data</param>
		public System.IO.Stream ConvertStream(System.IO.Stream textChart, System.IO.Stream dataFile)
		{
			ImportData(dataFile);

			// Read the chart file and convert into TeeChart 3.0
			textChart.Position			= 0;
			System.IO.StreamReader Reader	= new System.IO.StreamReader(textChart);
			string line						= "";
			bool FirstSeries				= false;
			
			// Any exception stops conversion, including a null from ReadLine inside an open block.
			// The failing line and all later ones go to Log, and the template is still saved with
			// what was applied so far.
			try
			{
				// Skip the first line.  This is the object TChart1: TChart line
				line = Reader.ReadLine();
				
				while (!Reader.EndOfStream)
				{
					line			= Reader.ReadLine();
					// CheckData reports whether the line opens a multi-line data or marks block.
					// Those lines carry values rather than properties and are skipped until a line
					// containing '}' or "end".
					FirstSeries		= CheckData(line, FirstSeries);

					while (FirstSeries)
					{
						line		= Reader.ReadLine();
						FirstSeries	= CheckData(line, FirstSeries);

						// The closing line of a block is skipped too, so processing resumes on the
						// line after it.
						if (!FirstSeries)
							line	= Reader.ReadLine();
					}

					// A block that opens and closes on one line is skipped here.
					if (!FirstSeries && line.Contains("Data = {"))
						line = Reader.ReadLine();

					// CheckDefaultAxes trims the line. The StartsWith checks in CheckChartTitle
					// and CheckFunctions rely on that and must stay after it.
					CheckDefaultAxes(ref line);
					ParseWalls(ref line);
					CheckChartTitle(ref line, Reader);
					CheckFunctions(ref line, Reader);

					if (!AddElement(line) && !AddElementFromLookUpTable(line) )
						Log.Add(line);
				}
			}
			catch(Exception )
			{
				// The rest of the text chart is not converted
				for(; line != null; line = Reader.ReadLine())
					Log.Add(line.Trim());
			}

			System.IO.Stream NewChart = new MemoryStream();
			chart.Export.Template.Save(NewChart);
			return NewChart;
		}

		public System.IO.Stream ConvertFile(string textChartFile, string dataFile)
		{
			System.IO.Stream textChart = File.OpenRead(textChartFile);
			System.IO.Stream Data	   = File.OpenRead(dataFile);
				
			return ConvertStream(textChart, Data);
		}

		private void ImportData(System.IO.Stream dataFile)
		{
			dataFile.Position							= 0;
			System.IO.StreamReader r					= new System.IO.StreamReader(dataFile);
			System.Collections.ArrayList tempdata		= new ArrayList();

			// This first line is read before the EndOfStream check. An empty stream therefore adds
			// a null entry, and the ToString call below throws.
			tempdata.Add(r.ReadLine());

			while (!r.EndOfStream)
			{
				tempdata.Add(r.ReadLine());
			}
			
			int count			= tempdata.Count;
			String [] data		= new String[count];

			for (int i = 0; i < count; i++)
			{
				data[i] = tempdata[i].ToString();
			}

			// Series are cleared first so that loaded series start at index 0, matching
			// SeriesIndex. A load failure is ignored, and the template then creates any series
			// that are missing.
			chart.Series.Clear(true);

			XmlSource xml		= new XmlSource(chart.Chart);
			
			try
			{
				xml.Load(data);
			}
			catch(Exception )
			{ 
			}
		}

		///////////////////////////////////////////////////////////////////////
		// This methods should follow the same order as the Save method in 
		//	TeeChart do, in order to guarantee same numbers and kind of series
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// AddSeriesName.  Adds the Series name into an ArrayList.
		/// This is necessary to take into account that users may have
		/// modified their Series Names.
		/// </summary>
		/// <param name="name">Value of the Series Title</param>
		public void AddSeriesName(string name)
		{
			SeriesNames.Add(name);
		}

		/// <summary>
		/// AddElementFromLookUpTable splits the string into separate elements and
		/// then searches the heterogeneous lookup table for the element.
		/// </summary>
		/// <param name="line">Wil contain the styles found on the look up table</param>
		/// <returns></returns>
		/// 
		private bool AddElementFromLookUpTable(string line)
		{
			line					= line.Trim();
			CheckObject(line);
			
			string element			= line;

			//Es una linea del tipo?: object series1(nombre de la variable): TFastLine /
			if(line.StartsWith("object"))
				element				= line.Substring(line.LastIndexOf(" ") + 1);
			
			if(SearchInLookUpTable(ref element))
				return AddElementToChart(element);
			
			string [] Vector		= SplitPropertyAndValue(element);
			// The split is on every '=', so a value containing '=' yields more than two parts and
			// only the first two are used.
			if(Vector.Length >= 2)	// Se cumple Property = Value ?
			{
                // SearchInLookUpTable replaces its argument when found. The && may already have
                // mapped Vector[0] before failing on Vector[1], so the line is split again to
                // restore both parts. With || below, Vector[1] is not looked up when Vector[0] is
                // found.
                if (SearchInLookUpTable(ref Vector[0]) == true && SearchInLookUpTable(ref Vector[1]) == true) //Property y Value pertenecen a la Lookup table?
				{
					element = Vector[0] + "=" + Vector[1];
					return AddElementToChart(element);
				}
				
				Vector = SplitPropertyAndValue(element);
				if (SearchInLookUpTable(ref Vector[0]) == true || SearchInLookUpTable(ref Vector[1]) == true) //Property o Value pertenecen a la Lookup table?
				{
					element = Vector[0] + "=" + Vector[1];
					return AddElementToChart(element);
				}
				return false; //Este elemento no se encuentra en el lookup table
			}
			return false;
		}

		/// <summary>
		/// AddElement	(1) Checks to see if this is chart positioning information
		///				(2) Extracts the object style from the textchart file
		///				(3) calls AddElementToChart in order to determine if the current
		///				object requires a new style in order to be instantiated or if a 
		///				common style can be used
		/// </summary>
		/// <param name="line">Element of the string that is going to be check
		/// if it belongs to the Chart</param>
		/// <returns></returns>
		///
		private bool AddElement(string line)
		{
			if(SetChartPosition(line.Trim()))
				return true;

			string ObjectType = CheckObject(line.Trim());

			return AddElementToChart(ObjectType);
		}

		/// <summary>
		/// AddElementToChart	(1) Takes the the object type passed and 
		///						--> (2) determines if it is a series, tool, function or axis
		///						and creates it
		///						--> (3) otherwise creates the property command for dynamic
		///						compilation
		///						--> (4) calls ConfigureChart, which compiles and runs the 
		///						code on-the-fly
		/// </summary>
		/// <param name="ObjectType"></param>
		/// <returns></returns>
		///
		private bool AddElementToChart(string ObjectType)
		{
			bool res		= false;

			// CheckObject sets CurrentObject to a kind only for object and axis item lines. On
			// property lines it is "" or "tChart1", so this switch falls through to building a
			// script line.
			switch(CurrentObject)
			{
				case "Series" :
						SeriesIndex++;
						ParentObject	= CurrentObject;
						
						const string location = "Steema.TeeChart.Styles.";
						if(ObjectType.StartsWith(location) == false)
							ObjectType	=	location + ObjectType;

						//Si la cantidad de series es menor, la creo, sino la cambio
						if(chart.Series.Count <= SeriesIndex)
							return AddSeries(ObjectType);

						if(ObjectType != chart[SeriesIndex].GetType().ToString())
						{
							try
							{
								ChangeSeriesStyle(ObjectType);
								res = true;
							}
							catch(Exception)
							{
								// The fallback maps the name with its T prefix through the
								// equivalences table. An exception from this second
								// ChangeSeriesStyle reaches ConvertStream, which logs the rest of
								// the file.
								ObjectType	= OriginalObject;
								res			= SearchInLookUpTable(ref ObjectType);
								ChangeSeriesStyle(ObjectType);
							}
						}
						else
							res = true;
						
						return res;
			
				case "Tool" :
						ParentObject	= CurrentObject;

						const string Toollocation = "Steema.TeeChart.Tools.";
						if(ObjectType.StartsWith(Toollocation) == false)
							ObjectType	=	Toollocation + ObjectType;

						return AddTool(ObjectType);

				case "Function" :
						ParentObject	= CurrentObject;

						const string Functionlocation = "Steema.TeeChart.Functions.";
						if(ObjectType.StartsWith(Functionlocation) == false)
							ObjectType	=	Functionlocation + ObjectType;

						return AddFunction(ObjectType, SeriesIndex);
	
				case "CustomAxes" :
						ParentObject	= CurrentObject;
						return true;

				case "Axis" :
						ParentObject	= CurrentObject;
						return AddAxis(ObjectType);
			}

			//Parseo de los tipos de datos
			ObjectType					= ParseTrueFalse(ObjectType);
			ObjectType					= ParseColor(ObjectType);
			ObjectType					= ParseView3DOptions(ObjectType);
			ObjectType					= ParseCustomAxes(ObjectType);
			ObjectType					= ParseSeriesName(ObjectType);

			bool IsTitle				= false;
			ObjectType					= ParseChartTitle(ObjectType, ref IsTitle);

			// Title lines skip the plain quote conversion. ParseAxisTitle converts quotes and
			// character codes only for Title.Caption.
			if(!IsTitle)
				ObjectType				= ParseStringsDelimiters(ObjectType);
			else
				ObjectType				= ParseAxisTitle(ObjectType);

			ObjectType					= ParseBoldFont(ObjectType);
			
			StringBuilder ScriptLine;

			//Cuando se le asignan valores a chart, series, tools, functions y axes se les debe antepoder el nombre de la variable
			switch(ParentObject)
			{
				case "Series" :
						#region Series
						// Example: ((Steema.TeeChart.Styles.Line)tChart1[0]).Color =
						// System.Drawing.Color.Red; the cast is needed because the indexer returns
						// the base Series.
						string TypeSerie						= chart[SeriesIndex].GetType().ToString();
						StringBuilder SerieLine					= new StringBuilder();
	
						SerieLine.Append("((");
						SerieLine.Append(TypeSerie);
						SerieLine.Append(")tChart1[");
						SerieLine.Append(SeriesIndex.ToString());
						SerieLine.Append("])");
						SerieLine.Append(".");
						SerieLine.Append(ObjectType);
						SerieLine.Append(";");
						ScriptLine								= SerieLine;
						break;
						#endregion
				case "Tool" :
						#region Tool
						string TypeTool							= chart.Tools[ToolIndex].GetType().ToString();
						StringBuilder ToolLine					= new StringBuilder();

						ToolLine.Append("((");
						ToolLine.Append(TypeTool);
						ToolLine.Append(")tChart1.Tools[");
						ToolLine.Append(ToolIndex.ToString());
                        ToolLine.Append("])");
						ToolLine.Append(".");
						ToolLine.Append(ObjectType);
						ToolLine.Append(";");
						ScriptLine								= ToolLine;
						break;
						#endregion
				case "Function" :
						#region Function
						string TypeFunction						= chart[SeriesIndex].Function.GetType().ToString();
						StringBuilder FunctionLine				= new StringBuilder();

						FunctionLine.Append("((");
						FunctionLine.Append(TypeFunction);
						FunctionLine.Append(")tChart1[");
                        FunctionLine.Append(SeriesIndex.ToString());
						FunctionLine.Append("].Function)");
						FunctionLine.Append(".");
						FunctionLine.Append(ObjectType);
						FunctionLine.Append(";");
						ScriptLine								= FunctionLine;
						break;
						#endregion
				case "Axis" :
						#region Axis
						StringBuilder Axis						= new StringBuilder();

						Axis.Append("tChart1.Axes.Custom[");
						Axis.Append(AxisIndex.ToString());
						Axis.Append("]");
						Axis.Append(".");
						Axis.Append(ObjectType);
						Axis.Append(";");
						ScriptLine								= Axis;
						break;
						#endregion
				default :
						#region Chart
						StringBuilder Chart						= new StringBuilder();
			
						Chart.Append(CurrentObject);
						Chart.Append(".");
						Chart.Append(ObjectType);
						Chart.Append(";");
						ScriptLine								= Chart;
						break;
						#endregion
			}

			// Only lines whose property text matches PropertyLine are compiled. Any other line is
			// not run and returns false, so the caller logs it. The pattern is tested against the
			// property text alone, before the series, tool or axis prefix is added.
			MemoryStream chartStream = Regex.IsMatch(ObjectType, PropertyLine) ? ConfigureChart(ScriptLine.ToString()) : null;

			if (chartStream != null)
			{   
				chartStream.Position = 0;
				chart.Import.Template.Load(chartStream);
				res = true;
			}
			else
				res = false;
	
			return res;
		}

		/// <summary>
		/// AddTool adds the Tool to the converted Chart.
		/// </summary>
		/// <param name="ToolStyle">Contains the Tool Type to be created</param>
		/// <returns>Returns if the Tool was added or not</returns>
		private bool AddTool(string ToolStyle)
		{
			Object createdObject	= null;
			Assembly asm			= Assembly.GetAssembly(chart.GetType());
			
			ObjectHandle handle;

			//Crea el objeto a partir del Type
			try
			{
				handle				= System.Activator.CreateInstance(asm.ToString(), ToolStyle);
			}
			catch(Exception)
			{
				try
				{
					handle			= System.Activator.CreateInstance(asm.ToString(), ToolStyle + "Tool");
				}
				catch(Exception)
				{
					return false;
				}
			}

			createdObject			= handle.Unwrap();
			Steema.TeeChart.Tools.Tool t	= (Steema.TeeChart.Tools.Tool)createdObject;

			chart.Tools.Add(t);
			// ToolIndex tracks chart.Tools only because it is raised after a successful Add. Tool
			// property lines cast tChart1.Tools[ToolIndex].
			ToolIndex++;

			return true;
		}

		/// <summary>
		/// AddFunction adds the Function to the converted Chart.
		/// </summary>
		/// <param name="FunctionStyle">Contains the Functions Type to be created</param>
		/// <returns>Returns if the Function was added or not</returns>
		private bool AddFunction(string FunctionStyle, int SeriesIndex)
		{
			Object createdObject	= null;
			Assembly asm			= Assembly.GetAssembly(chart.GetType());
			
			ObjectHandle handle;

			//Crea el objeto a partir del Type
			try
			{
				handle		= System.Activator.CreateInstance(asm.ToString(), FunctionStyle);
			}
			catch(Exception)
			{
				try
				{
					handle	= System.Activator.CreateInstance(asm.ToString(), FunctionStyle + "Function");
				}
				catch(Exception)
				{
					return false;
				}
			}

			createdObject	 = handle.Unwrap();
			Steema.TeeChart.Functions.Function f	= (Steema.TeeChart.Functions.Function)createdObject;

			// The function is attached to the most recently declared series.
			chart[SeriesIndex].Function = f;

			return true;
		}

		/// <summary>
		/// AddAxis adds the Axis to the converted Chart.
		/// </summary>
		/// <param name="AxisType">Contains the Axis Type to be created</param>
		/// <returns>Returns if the Axis was added or not</returns>
		private bool AddAxis(string AxisType)
		{
			Object createdObject	= null;
			Assembly asm			= Assembly.GetAssembly(chart.GetType());
			
			ObjectHandle handle;

			//Crea el objeto a partir del Type
			try
			{
				handle				= System.Activator.CreateInstance(asm.ToString(), AxisType);
			}
			catch(Exception)
			{
				return false;
			}

			createdObject			= handle.Unwrap();
			Steema.TeeChart.Axis a	= (Steema.TeeChart.Axis)createdObject;

			chart.Axes.Custom.Add(a);
			AxisIndex++;

			return true;
		}

		/// <summary>
		/// SetChartPosition sets the Chart Position.
		/// </summary>
		/// <param name="line">Linea que contiene toda las definiciones</param>
		/// <returns></returns>
		///
		private bool SetChartPosition(string line)
		{
			bool res = false;
			if(ChartPos && CurrentObject == "TChart")
			{
				if (line.StartsWith("Left ="))
				{
					// Convert.ToInt16 accepts surrounding spaces. A value outside the Int16 range
					// throws, which ends conversion in ConvertStream.
					chart.Left = System.Convert.ToInt16(line.Replace("Left =",""));
					res = true;
				}
			
				if (line.StartsWith("Top ="))
				{
					chart.Top = System.Convert.ToInt16(line.Replace("Top =",""));
					res = true;
				}
			}
			return res;
		}

		/// <summary>
		/// InitializeCode Initializes the Code to be entered into the subroutine.
		/// </summary>
		void InitializeCode()
		{
			CreateCodeHeader();
			CreateCodeFooter();
		}

		/// <summary>
		/// CreateCodeHeader Initializes the Header
		/// </summary>
		void CreateCodeHeader()
		{
			// The pieces are appended without line breaks, so the script is a single line. A //
			// comment in the header or footer would swallow the rest of the code.
			codeHeader = new StringBuilder();
			codeHeader.Append("using System;");
			codeHeader.Append("using System.Windows.Forms;");
			codeHeader.Append("using System.IO;");
			codeHeader.Append("using Steema.TeeChart;");
			codeHeader.Append("");
			codeHeader.Append("public class Test");
			codeHeader.Append("{");
			codeHeader.Append(" public static int InitChart(ref MemoryStream chartStream)");
			codeHeader.Append(" {");
			codeHeader.Append("        TChart tChart1 = new TChart();");
			codeHeader.Append("");
			codeHeader.Append("        chartStream.Position = 0;");
			codeHeader.Append("        tChart1.Import.Template.Load(chartStream);");
			codeHeader.Append("");
			codeHeader.Append("        try");
			codeHeader.Append("        {");
		}

		/// <summary>
		/// CreateCodeFooter Creates the Footer for the subroutine.
		/// </summary>
		void CreateCodeFooter()
		{
			codeFooter = new StringBuilder();
			codeFooter.Append("        }");
			codeFooter.Append("        catch (Exception)");
			codeFooter.Append("        {");
			codeFooter.Append("            return -1;");
			codeFooter.Append("        }");
			codeFooter.Append("");
			codeFooter.Append("        chartStream = new MemoryStream();");
			codeFooter.Append("        tChart1.Export.Template.Save(chartStream);");
			codeFooter.Append("");
			codeFooter.Append("        return 1;");
			codeFooter.Append(" }");
			codeFooter.Append("}");
		}

		/// <summary>
		/// InitializeCompilerParameters initializes the desired compiler parameters
		/// for use with the dynamic compilation fucntionality.
		/// Creates the parameters neeed for the dynamic compilation 
		/// </summary>
		void InitializeCompilerParameters()
		{
			compilerParams								= new System.CodeDom.Compiler.CompilerParameters();
			compilerParams.CompilerOptions				= "/target:library /optimize";
			compilerParams.GenerateExecutable			= false;
			compilerParams.GenerateInMemory				= true;
			compilerParams.IncludeDebugInformation      = false;
			compilerParams.ReferencedAssemblies.Add("mscorlib.dll");
			compilerParams.ReferencedAssemblies.Add("System.dll");
			compilerParams.ReferencedAssemblies.Add("System.Drawing.dll");
			compilerParams.ReferencedAssemblies.Add("System.Windows.Forms.dll");
			// TeeChart.dll must sit next to the executable, or every script fails to compile and
			// every property line is logged.
			compilerParams.ReferencedAssemblies.Add(Path.Combine(Application.StartupPath, "TeeChart.dll"));
		}

		/// <summary>
		/// CreateHashTable creates the hashtable necessary to convert the obsolete
		/// properties, methods, and objects.
		/// </summary>
		void CreateHashTable()
		{
			equivalencesHash				= new Hashtable();

			string ArchivoTxt				= "Equivalences.txt";
			StreamReader reader;
			// The table is read from beside the executable, or else from two directories up. If
			// the file is missing in both places, the constructor throws.
			if (File.Exists(Path.Combine(Application.StartupPath, ArchivoTxt)))
				reader = new StreamReader(Path.Combine(Application.StartupPath, ArchivoTxt));
			else
				reader = new StreamReader(Path.Combine(Application.StartupPath, "../../" + ArchivoTxt));
			while (!reader.EndOfStream)
			{
				string linea				= reader.ReadLine();
				// Each line is split at its first comma into key and equivalent, so the equivalent
				// may contain commas. A line with no comma makes Substring throw.
				int indice					= linea.IndexOf(",");
				string elemento				= linea.Substring(0, indice);

				string equivalencia			= linea.Substring(indice + 1);

				if(equivalencesHash[elemento] == null)
					equivalencesHash.Add(elemento.Trim(), equivalencia.Trim());
			}
		}

		/// <summary>
		/// SearchInLookUpTable searches the hashtable for the desired
		/// properties, methods, and events.
		/// </summary>
		/// <param name="ObjectType"></param>
		/// <returns></returns>
		private bool SearchInLookUpTable(ref string ObjectType)
		{
			if(equivalencesHash[ObjectType] != null)
			{
				ObjectType				= equivalencesHash[ObjectType].ToString();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// CheckData checks to see if this is chart data.
		/// </summary>
		/// <param name="line"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		private bool CheckData(string line, bool data)
		{
			string ObjectType = line.Trim();
			if(ObjectType.Contains("Data = {") || ObjectType.Contains("Marks.Items = {"))
			{
				if(ObjectType.Contains("}"))
					return  false;
				else
					return true;
			}
			else
				if(data == true)
					if(ObjectType.Contains("}") || ObjectType.Contains("end"))
						return  false;
			return data;
		}

		/// <summary>
		/// CheckFunctions checks to verify the function object is found
		/// and makes sure this object is added.
		/// </summary>
		/// <param name="line"></param>
		/// <param name="reader"></param>
		private void CheckFunctions(ref string line, System.IO.StreamReader reader)
		{
			// TCumulative lines get "Function" appended so CheckObject classifies them as
			// functions. TCumulativeFunction becomes Cumulative and then
			// Steema.TeeChart.Functions.Cumulative.
			if(line.StartsWith("object") && line.Contains("TCumulative"))
				line += "Function";
		}

		/// <summary>
		/// CheckChartTitle  Copies the Chart Title from the text chart
		/// </summary>
		/// <param name="line"></param>
		/// <param name="reader"></param>
		private void CheckChartTitle(ref string line, System.IO.StreamReader reader)
		{
			// Only the first text line after the opening is taken. Example: 'Sales') becomes
			// Header.Text = "Sales".
			if(line.Contains("Title.Text.Strings = ("))
			{
				line = reader.ReadLine();
				line = ParseStringsDelimiters(line);
				line = line.Replace("\")", "\"");
				line = ParseSpecialCharacters(line);

				line = "Header.Text = " + line.Trim();
			}
		}

		/// <summary>
		/// CheckDefaultAxes checks for the default axes...
		/// </summary>
		/// <param name="p"></param>
		private void CheckDefaultAxes(ref string p)
		{
			p = p.Trim();
			
			if(p.StartsWith("BottomAxis")) 
				p = p.Replace("BottomAxis", "Axes.Bottom");
			
			if(p.StartsWith("LeftAxis")) 
				p = p.Replace("LeftAxis", "Axes.Left");
            
			if(p.StartsWith("RightAxis")) 
				p = p.Replace("RightAxis", "Axes.Right");

			if(p.StartsWith("TopAxis")) 
				p = p.Replace("TopAxis", "Axes.Top");

			if(p.StartsWith("DepthAxis")) 
				p = p.Replace("DepthAxis", "Axes.Depth");
            
			if(p.StartsWith("DepthTopAxis")) 
				p = p.Replace("DepthTopAxis", "Axes.DepthTop");
		}
		
		/// <summary>
		/// ParseWall will parse the walls.
		/// </summary>
		/// <param name="p"></param>
		private void ParseWalls(ref string p)
		{
			if(p.Contains("BottomWall"))
				p = p.Replace("BottomWall", "Walls.Bottom");

			if(p.Contains("LeftWall"))
				p = p.Replace("LeftWall", "Walls.Left");

			if(p.Contains("RightWall"))
				p = p.Replace("RightWall", "Walls.Right");

			if(p.Contains("BackWall"))
				p = p.Replace("BackWall", "Walls.Back");
		}
		
		private string[] SplitPropertyAndValue(string ObjectType)
		{
			string[] aux				= ObjectType.Split('=');
			
			for(int i = 0; i < aux.Length; i++)
				aux[i]					= aux[i].Trim();

			return aux;
		}

		private string ParseBoldFont(string ObjectType)
		{
			// Only a style of exactly [fsBold] is converted. Other styles stay as written and fail
			// the PropertyLine check.
			if(ObjectType.EndsWith("Font.Style = [fsBold]"))
				ObjectType				= ObjectType.Replace("Style = [fsBold]", "Bold = true");

			return ObjectType;
		}

		private string ParseAxisTitle(string ObjectType)
		{
			if(ObjectType.Contains("Title.Caption"))
			{
				ObjectType				= ParseStringsDelimiters(ObjectType);
				
				int index				= ObjectType.IndexOf("=");
				ObjectType				= ObjectType.Substring(0, index + 1) + ParseSpecialCharacters(ObjectType.Substring(index + 1));
			}

			return ObjectType;
		}

		private string ParseChartTitle(string ObjectType, ref bool IsTitle)
		{
			if(CurrentObject == "tChart1")
			{
				if(ObjectType.StartsWith("Title"))
				{
					ObjectType			= ObjectType.Replace("Title", "Header");
					IsTitle				= true;
				}
				else if(ObjectType.StartsWith("Foot"))
				{
					ObjectType			= ObjectType.Replace("Foot", "Footer");
					IsTitle				= true;
				}
				else if(ObjectType.StartsWith("SubTitle"))
				{
					ObjectType			= ObjectType.Replace("SubTitle", "SubHeader");
					IsTitle				= true;
				}
				else if(ObjectType.StartsWith("SubFoot"))
				{
					ObjectType			= ObjectType.Replace("SubFoot", "SubFooter");
					IsTitle				= true;
				}
				else if(ObjectType.StartsWith("Header") || ObjectType.Contains("Title.Caption"))
				{
					IsTitle				= true;
				}
			}

			return ObjectType;
		}

		private static string ParseTrueFalse(string ObjectType)
		{
			// The replacement covers the whole line, including text inside quoted strings.
			ObjectType					= ObjectType.Replace("False", "false");
			ObjectType					= ObjectType.Replace("True", "true");

			return ObjectType;
		}

		private static string ParseView3DOptions(string ObjectType)
		{
			ObjectType					= ObjectType.Replace("View3DOptions", "Aspect");

			return ObjectType;
		}

		private static string ParseCustomAxes(string ObjectType)
		{
			// Example: "CustomVertAxis = 0" becomes "CustomVertAxis =tChart1.Axes.Custom[0]", a
			// form that PropertyLine accepts.
			if(ObjectType.Contains("CustomVertAxis =") || ObjectType.Contains("CustomHorizAxis ="))
			{
				int index				= ObjectType.IndexOf("=");
				string value			= ObjectType.Substring(index + 1).Trim();

				ObjectType				= ObjectType.Substring(0, index + 1) + "tChart1.Axes.Custom[" + value + "]";
			}

			return ObjectType;
		}

		private string ParseSeriesName(string ObjectType)
		{
			// A series named on the right side is replaced by its index. With no names added,
			// "DataSource = Series2" becomes "DataSource =tChart1[1]". An unknown name leaves the
			// line unchanged.
			if(ObjectType.Contains("= Series"))
			{
				int index				= ObjectType.IndexOf("=");
				int index2				= ObjectType.IndexOf(".");
				string value;
				
				if(index2 != -1)
					value				= ObjectType.Substring(index + 1, index2 - (index + 1)).Trim();
				else
					value				= ObjectType.Substring(index + 1).Trim();

				int SeriesIndex			= -1;
				// Names given through AddSeriesName replace the default Series1, Series2 and so on
				// entirely, so they must be added in series order.
				int contCount			= SeriesNames.Count == 0 ? chart.Series.Count : SeriesNames.Count;
                
				for(int i = 0; i < contCount; i++)
				{
					string array_element = SeriesNames.Count == 0 ? "Series" + (i + 1).ToString() : SeriesNames[i].ToString();

					if(array_element == value)
					{
						SeriesIndex			= i;
						break;
					}
				}
                
				if(SeriesIndex != -1)
					ObjectType				= ObjectType.Substring(0, index + 1) + "tChart1[" + SeriesIndex + "]";
			}

			return ObjectType;
		}

		private string ParseSpecialCharacters(string ObjectType)
		{
			ObjectType						= ObjectType.Trim();
			int index						= ObjectType.IndexOf("#");

			while(index != -1)
			{
				// Splitting on quotes gives an even number of pieces when an odd number of quotes
				// precedes the '#'. That means the '#' sits inside a string and is kept as text.
				if(ObjectType.Substring(0, index).Split('"').Length % 2 == 0)	// a '#' inside a string is text
				{
					index					= ObjectType.IndexOf("#", index + 1);
					continue;
				}

				// Digits must follow a '#' outside quotes. An empty run makes Convert.ToInt32
				// throw, and ConvertStream then logs the rest of the file.
				string value				= new string(ObjectType.Substring(index + 1).TakeWhile(Char.IsDigit).ToArray());

				int contLastObj				= value.Length;

				value						= "\\u" + Convert.ToInt32(value).ToString("x4");
				int skip					= 2;	// '#' and the quote that opens the next string
				if(ObjectType.Substring(index + contLastObj + 1).StartsWith("#"))
				{
					value					+= "\"";
					skip					= 1;
				}
                
				if(index == 0)
				{
					// A code at the very start has no string before it, so an opening quote is
					// added instead of one being dropped.
					ObjectType				= "\"" + ObjectType.Substring(0, index) + value + ObjectType.Substring(Math.Min(index + contLastObj + skip, ObjectType.Length));
				}
				else
				{
					string aux				= ObjectType;
					ObjectType				= ObjectType.Substring(0, index-1) + value;

					int i					= index + contLastObj + skip;
					if(i < aux.Length)
						ObjectType			+= aux.Substring(i);
				}

				index						= ObjectType.IndexOf("#");
			}

			// Text that ends in a code, such as "A"#13, has no closing quote left after the merge.
			if(!ObjectType.EndsWith("\""))
				ObjectType					+= "\"";

			return ObjectType;
		}

		private static string ParseStringsDelimiters(string ObjectType)
		{
			ObjectType						= ObjectType.Replace("'", "\"");

			return ObjectType;
		}
        
		private static string ParseColor(string ObjectType)
		{
			if(ObjectType.Contains("= cl") || ObjectType.Contains("=cl"))
			{
				ObjectType					= ObjectType.Replace("=cl", "= System.Drawing.Color.");
				ObjectType					= ObjectType.Replace("= cl", "= System.Drawing.Color.");

				// Any "None" on the line is replaced, not only the color name.
				if(ObjectType.Contains("None"))
					ObjectType				= ObjectType.Replace("None", "Transparent");
			}
			else if(ObjectType.Contains("Color = ") || ObjectType.Contains("Color="))
			{
				int index					= ObjectType.LastIndexOf("=");
				string value				= ObjectType.Substring(index + 1);
				value						= value.Trim();

				try
				{
					int color				= Convert.ToInt32(value);

					// -1 becomes Black. A value that is not an integer makes Convert.ToInt32
					// throw, and the line is left unchanged.
					if(color == -1)
						value				= " System.Drawing.Color.Black";
					else
					{
						// Red is held in the lowest byte, which GetBytes yields first on a
						// little-endian machine. Example: 255 gives FromArgb(255, 0, 0) and
						// 16711680 gives FromArgb(0, 0, 255). The top byte is ignored.
						byte [] arreglo		= System.BitConverter.GetBytes(color);
						value				= arreglo[0] + ", " + arreglo[1] + ", " + arreglo[2];

						value				= " System.Drawing.Color.FromArgb(" + value + ")";
					}

					ObjectType				= ObjectType.Substring(0, ObjectType.LastIndexOf("=") + 1) + value;
				}
				catch(Exception)
				{
				}
			}

			return ObjectType;
		}

		private string CheckObject(string line)
		{
			string ObjectType				= "";

			// Example: "object Series1: TLineSeries" yields "TLineSeries", which is kept in
			// OriginalObject for the lookup fallback. It then becomes "LineSeries" without the
			// leading T, and finally "Line" with CurrentObject set to "Series".
			if(line.StartsWith("object"))
			{
				ObjectType					= line.Substring(line.LastIndexOf(" ")+1);
				OriginalObject				= ObjectType;
				ObjectType					= ObjectType.Substring(1);
				
				GetObjectStyle(ref ObjectType, "Series");
				GetObjectStyle(ref ObjectType, "Tool");
				GetObjectStyle(ref ObjectType, "Function");
			}
			else if(line.Contains("CustomAxes = <"))
				CurrentObject = "CustomAxes";
			else if(line.Contains("item") && (ParentObject == "CustomAxes" || ParentObject == "Axis"))
			{
				CurrentObject				= "Axis";
				ObjectType					= "Steema.TeeChart.Axis";
			}
			else if(line.Contains("end>") && (ParentObject == "CustomAxes" || ParentObject == "Axis"))
			{
				CurrentObject				= "tChart1";
				ParentObject				= "";
			}
			else if(CurrentObject == "TChart")
			{
				// The first chart line switches the name from "TChart" to "tChart1".
				// SetChartPosition only acts while the name is still "TChart", so Left and Top are
				// honored only before any other chart property.
				CurrentObject				= "tChart1";
				ObjectType					= line;
			}
			else if(CurrentObject != "tChart1")
			{
				// When leaving a series, tool or function object, CurrentObject is cleared so the
				// next AddElementToChart skips object creation. ParentObject still names the kind,
				// and that selects the cast prefix for the property.
				CurrentObject				= "";
				ObjectType					= line;
			}
			else
				ObjectType					= line;
			return ObjectType;
		}
        
		private void GetObjectStyle(ref string ObjectType, string ObjectStyle)
		{
			if(ObjectType.EndsWith(ObjectStyle))
			{
				ObjectType					= ObjectType.Replace(ObjectStyle, "");
				CurrentObject				= ObjectStyle;
			}
		}

		private void ChangeSeriesStyle(string ObjectType)
		{
			Series newSerie					= chart[SeriesIndex];
			Series NewSeriesStyle			= CreateSeriesObject(ObjectType);

			Series.ChangeType(ref newSerie, NewSeriesStyle.GetType());
		}

		private bool AddSeries(string SeriesStyle)
		{
			try
			{
				Series newSerie				= CreateSeriesObject(SeriesStyle);
				chart.Series.Add(newSerie);
			}
			catch(Exception )
			{
				// This keeps SeriesIndex equal to the index of the last series actually in chart.
				SeriesIndex--;
				return false;
			}

			return true;
		}

		private Series CreateSeriesObject(string SeriesStyle)
		{
			Assembly asm				= Assembly.GetAssembly(chart.GetType());
			ObjectHandle handle			= System.Activator.CreateInstance(asm.ToString(), SeriesStyle);
			Object createdObject		= handle.Unwrap();
			Series serie				= (Series)createdObject;

			return serie;
		}

		/// <summary>
		/// ConfigureChart goes through the process of setting up the compilation
		/// and call the necessary methods.  It compiles the assembly and exectutes
		/// the entry point, which in this case is the InitChart method.
		/// </summary>
		/// <param name="newLine"> The desired change to put back into the file</param>
		public MemoryStream ConfigureChart(string newLine)
		{
			// Each property costs a full round trip. The current chart is saved to a template,
			// InitChart loads it into a fresh TChart, applies the one line and saves a new
			// template, and AddElementToChart loads that back into chart.
			stream = new MemoryStream();
			chart.Export.Template.Save(stream);

			CreateScript(newLine);

			// use the ICodeComplier to create an assembly,
			if (CompileAndExecuteCode() == 1)
			{
				return stream;
			}

			return null;
		}
  
		/// <summary>
		/// CreateScript creates the source code text used in the compilation
		/// </summary>
		/// <param name="newLine"> The property and new value to execute</param>
		private void CreateScript(string newLine)
		{
			codeText1 = new StringBuilder();
			codeText1.Append(codeHeader);
			codeText1.Append(newLine);
			codeText1.Append(codeFooter);
		}

		/// <summary>
		/// CompileAndExecuteCode method compiles the generated script into an
		/// assembly and then executes its InitChart entry point.
		/// </summary>
		/// <returns></returns>
		int CompileAndExecuteCode()
		{
			int result = NoOrErrorRetValue;
			try
			{
				// Compile first.  Don't execute yet
				System.Reflection.Assembly loadedAssembly = CreateScriptEnv();
				result = RunScript(loadedAssembly, "InitChart");
			}
			catch (Exception ex)
			{
				LogAllErrMsgs("Error:  An exception occurred while compiling the script", ex);
				return NoOrErrorRetValue;
			}

			return result;
		}


		/// <summary>
		/// CreateScriptEnv creates the C# compiler and compiles the csProg with 
		/// the desired options.
		/// </summary>
		/// <returns></returns>
		private Assembly CreateScriptEnv()
		{
			// Create the C# compiler
			System.CodeDom.Compiler.CodeDomProvider csCompiler = new Microsoft.CSharp.CSharpCodeProvider();

			// Compile the C# Program
			System.CodeDom.Compiler.CompilerResults compRes = csCompiler.CompileAssemblyFromSource(compilerParams, new String[] {codeText1.ToString()});
			// Compile errors are only written to the console. The null result makes RunScript
			// return -1, so the line is logged.
			if (compRes.Errors.Count > 0)
			{
				foreach (System.CodeDom.Compiler.CompilerError e in compRes.Errors)
					Console.WriteLine(e.ErrorText);

				return null;
			}
			else
			{
				Assembly asm = compRes.CompiledAssembly;
				return asm;
			}
		}

		/// <summary>
		/// RunScript method opens the modules in the new environment.  It then gets 
		/// the type information and method information for the method it wants to invoke.  
		/// Once this information is set, it sets the parameters and invokes the method
		/// by executing the entry point with the provided parameters.
		/// </summary>
		/// <param name="assembly"></param>
		/// <param name="entryPoint"></param>
		/// <returns></returns>
		private int RunScript(System.Reflection.Assembly assembly, string entryPoint)
		{

			try
			{
				// Get an instance of the type
				// Also, Get an instance of the method to invoke
				if (assembly != null)
				{
					System.Reflection.Module[] modules = assembly.GetModules(false);
					System.Type[] types = modules[0].GetTypes();
					System.Reflection.MethodInfo method = null;

					// It's possible this dll could have multiple classes
					// We're only concerned about the class with the entry point
					// That's what we're looking for
					foreach (System.Type t in types)
					{
						// Only the types of the first module are searched for a public static
						// method with this name.
						method = t.GetMethod(entryPoint, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
						if (method != null)
						{
							// Place the parameters into an array and invoke the method
							System.IO.MemoryStream[] objs = new System.IO.MemoryStream[] {stream}; 
							// A method with another return type is still run, but the call counts
							// as failed.
							if (method.ReturnType.Name == "Int32")
							{
								int result = (int)method.Invoke(null, objs);
								// Invoke writes the new value of a ref argument back into the
								// argument array. The stream saved by the script must therefore be
								// read from objs, not from the old reference.
								stream = objs[0];
								return result;
							}
							else
							{
								method.Invoke(null, objs);
								stream = objs[0];
								return NoOrErrorRetValue;
							}
						}
					}
					LogAllErrMsgs("No entry point");
					Console.WriteLine("Help!");
				}
			}
			catch (Exception ex)
			{
				LogAllErrMsgs("Error:  An exception occurred while executing the script", ex);
			}
			return NoOrErrorRetValue;
		}

		static void DisplayErrorMsg()
		{
		}

        
		internal static void LogAllErrMsgs(string customMsg)
		{ LogAllErrMsgs(customMsg, null); }

		internal static void LogAllErrMsgs(string customMsg, Exception ex)
		{
			// errMsg is static, so messages from every TenStreamer instance accumulate together
			// and are not cleared here.
			errMsg.Append("\r\n").Append("\r\n").Append(customMsg).Append("\r\n");
			
			while (ex != null)
			{
				errMsg.Append("\t").Append(ex.Message).Append("\r\n");
				ex = ex.InnerException;
			}
		}
	}
}
