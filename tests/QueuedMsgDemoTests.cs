/*
 * Runs each demo program's Main with console output captured in memory, then checks that it
 * received message #0 through #49 and then end, in order, and finished with a Stopped child
 * thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace QueuedMessages.Tests
{
    public class QueuedMsgDemoTests
    {
        // Each program is started through its own Main, as `dotnet run` starts it.
        [Theory]
        [InlineData("001_QueuedMessages")]
        [InlineData("002_QueuedMessages")]
        public void MainSendsFiftyMessagesAndEndThenChildStops(string program)
        {
            StringWriter output = new StringWriter();
            // The previous writer is kept so the finally block restores it even if Main throws.
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assembly.Load(program).EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(console);
            }

            // The lazy group captures only the text between "received " and the queue-length
            // suffix.
            var received = Regex.Matches(output.ToString(), @"received (.+?), Queue Length = \d+")
                .Select(m => m.Groups[1].Value);
            var expected = Enumerable.Range(0, 50).Select(i => "message #" + i).Append("end");
            Assert.Equal(expected, received);
            // Requires "\n" line endings and an empty final line.
            Assert.EndsWith("child thread state = Stopped\n\n", output.ToString());
        }
    }
}
