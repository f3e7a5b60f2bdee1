/*
 * Checks that LogManage.InitLog writes its asterisk header and clears an existing log only over a
 * size limit: about 200,000 bytes of padding clears it, 1,000 keeps the old entry.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using QuadaVel.ProPlusUpdater.Class;
using Xunit;

namespace QuadaVel.ProPlusUpdater.Tests
{
	public class LogManageTests
	{
		[Theory]
		[InlineData(200001, false)]
		[InlineData(1000, true)]
		public void InitLogWritesItsHeaderAndClearsOnlyALogOverTheLimit(int size, bool kept)
		{
			string log = Path.Combine(LogManage.LogFolderPath, "quadavel.log");
			File.WriteAllText(log, "old entry" + new string('.', size));
			LogManage.InitLog();
			// Closes and removes the file listeners so the log can be read and the next case
			// starts fresh.
			foreach (TextWriterTraceListener listener in Trace.Listeners.OfType<TextWriterTraceListener>().ToList())
			{
				listener.Close();
				Trace.Listeners.Remove(listener);
			}
			string text = File.ReadAllText(log);
			Assert.Contains("***********************************", text);
			Assert.Equal(kept, text.StartsWith("old entry"));
		}
	}
}
