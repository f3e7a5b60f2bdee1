/*
 * An xUnit collection fixture that launches a Node process running device.js for the tests in the
 * "Device" collection, and kills it once they finish. The constructor blocks until the process
 * prints its ready line.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace QuadaVel.ProPlusUpdater.Tests
{
	// Starts the stand-in device (stubs/device/device.js) for the run and stops it after.
	public class DeviceFixture : IDisposable
	{
		private readonly Process device;

		public DeviceFixture()
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test output folder until a parent holds the script; past the root,
			// GetDirectoryName gives null and Path.Combine throws.
			while (!File.Exists(Path.Combine(folder, "stubs", "device", "device.js")))
			{
				folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
			}
			this.device = Process.Start(new ProcessStartInfo("node", "device.js")
			{
				WorkingDirectory = Path.Combine(folder, "stubs", "device"),
				RedirectStandardOutput = true,
				UseShellExecute = false
			});
			// Only the first output line is read; other text, or null if the process exits first,
			// aborts the fixture.
			string line = this.device.StandardOutput.ReadLine();
			if (line != "device ready")
			{
				throw new InvalidOperationException("The stand-in device did not start: " + line);
			}
		}

		public void Dispose()
		{
			this.device.Kill();
			this.device.WaitForExit();
		}
	}

	[CollectionDefinition("Device")]
	public class DeviceCollection : ICollectionFixture<DeviceFixture>
	{
	}
}
