using System;
using System.IO;
using TenCreator;

// TenConvert converts a TeeChart Pro v2 text chart and its XML data into a TeeChart v3 template.
// Usage: TenConvert <text chart> <XML data> <output template>
class Program
{
	static void Main(string[] args)
	{
		TenStreamer streamer	= new TenStreamer();
		streamer.ChartPos		= true;

		using (Stream template = streamer.ConvertFile(args[0], args[1]))
		using (Stream output = File.Create(args[2]))
		{
			// CopyTo reads from the current position, so the returned template is rewound first,
			// as the tests also do before loading.
			template.Position = 0;
			template.CopyTo(output);
		}

		foreach (string line in streamer.Log)
			Console.WriteLine("Not converted: " + line);
	}
}
