/*
 * Writes through DebugTextWriter with a trace listener attached and checks that both string and
 * char-array writes reach the listener in order.
 */
using System.Diagnostics;
using Mirelio.Nodes;
using Xunit;

namespace Mirelio.Tests;

// Job 19: a text writer to the debug output.
public class DebugWriterTests
{
	[Fact]
	public void TextReachesTheDebugListeners()
	{
		var seen = new StringWriter();
		var listener = new TextWriterTraceListener(seen);
		Trace.Listeners.Add(listener);
		try
		{
			var writer = new DebugTextWriter();
			writer.Write("ab");
			writer.Write(new[] { 'c' });
			listener.Flush();
		}
		finally
		{
			Trace.Listeners.Remove(listener);
		}
		Assert.Equal("abc", seen.ToString());
	}
}
