// Stand-in for Steema's TeeChart for .NET: only what TenStreamer and the statements it compiles reach. No drawing.
using System;
using Steema.TeeChart.Styles;

namespace Steema.TeeChart.Tools
{
	[Serializable] public class Tool { }
	[Serializable] public class CursorTool : Tool { public Series Series; }
	[Serializable] public class MarksTip : Tool { }
}
