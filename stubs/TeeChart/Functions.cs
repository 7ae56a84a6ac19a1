// Stand-in for Steema's TeeChart for .NET: only what TenStreamer and the statements it compiles reach. No drawing, no calculation.
using System;

namespace Steema.TeeChart.Functions
{
	[Serializable] public class Function { public double Period; }
	[Serializable] public class Add : Function { }
	[Serializable] public class Average : Function { }
	[Serializable] public class Cumulative : Function { }
}
