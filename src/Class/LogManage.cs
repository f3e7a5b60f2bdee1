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
				string text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuadaVel", "QuadaVelProPlusUploader");
				if (!Directory.Exists(text))
				{
					Directory.CreateDirectory(text);
				}
				return text;
			}
		}

		public static void InitLog()
		{
			try
			{
				string text = Path.Combine(LogManage.LogFolderPath, "quadavel.log");
				if (File.Exists(text) && new FileInfo(text).Length > 200000L)
				{
					File.Delete(text);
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
				Trace.Listeners.Add(new TextWriterTraceListener(text));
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
