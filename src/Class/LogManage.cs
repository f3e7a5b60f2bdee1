/*
 * Sends all Trace output to a log file under the user's application-data folder and clears that
 * folder when the log grows too large.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuadaVel.ProPlusUpdater.Class
{
	public class LogManage
	{
		public static string LogFolderPath
		{
			get
			{
				string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuadaVel", "QuadaVelProPlusUploader");
				if (!Directory.Exists(folderPath))
				{
					Directory.CreateDirectory(folderPath);
				}
				return folderPath;
			}
		}

		public static void InitLog()
		{
			try
			{
				string logFile = Path.Combine(LogManage.LogFolderPath, "quadavel.log");
				// Past 200000 bytes the log and every other file in the log folder are deleted, so
				// logging restarts from an empty file.
				if (File.Exists(logFile) && new FileInfo(logFile).Length > 200000L)
				{
					File.Delete(logFile);
					foreach (string file in Directory.GetFiles(LogManage.LogFolderPath))
					{
						try
						{
							File.Delete(file);
						}
						catch
						{
						}
					}
				}
				Trace.Listeners.Add(new TextWriterTraceListener(logFile));
				Trace.AutoFlush = true;
				Trace.Indent();
				Trace.TraceInformation("***********************************");
				Trace.TraceInformation("******* {0} *******", DateTime.Now);
				Trace.TraceInformation("***********************************");
			}
			catch (Exception ex)
			{
				Trace.TraceError("{0} {1}", DateTime.Now, JsonConvert.SerializeObject(ex));
			}
		}
	}
}
