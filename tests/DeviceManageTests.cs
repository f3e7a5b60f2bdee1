/*
 * Integration tests that drive DeviceManage and InteractionAPIs against the process started by the
 * shared Device fixture. Each test sets InteractionAPIs.BaseUriString to that address or to a
 * closed port, and the static DeviceManage state follows the address set last. xUnit runs tests in
 * one collection one at a time, so these settings do not clash.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using QuadaVel.ProPlusUpdater.Class;
using Quobject.SocketIoClientDotNet.Client;
using Xunit;

namespace QuadaVel.ProPlusUpdater.Tests
{
	[Collection("Device")]
	public class DeviceManageTests
	{
		private const string Device = "http://127.0.0.1";

		/// <summary>
		/// Nothing is expected to listen on port 9, so every call made through this address fails.
		/// </summary>
		private const string ClosedPort = "http://127.0.0.1:9";

		/// <summary>
		/// Runs the three reads in order and returns the static properties they fill.
		/// </summary>
		private static string[] ReadDevice(string uri)
		{
			InteractionAPIs.BaseUriString = uri;
			DeviceManage.GetInfo();
			DeviceManage.GetMac();
			DeviceManage.GetSSID();
			return new[] { DeviceManage.Version, DeviceManage.Region, DeviceManage.Serial, DeviceManage.Type, DeviceManage.SubType, DeviceManage.MacAddress, DeviceManage.Ssid };
		}

		[Fact]
		public void DeviceCheckReadsTheDeviceAndFindsItsFirmwareOlder()
		{
			Assert.Equal(new[] { "6.3.20.100", "CN", "QVP20260001", "pro", "standard", "00:1A:2B:3C:4D:5E", "QuadaVel-Pro-4D5E" }, DeviceManageTests.ReadDevice(Device));
			Assert.True(DeviceManage.CompareVersion());
		}

		[Fact]
		public void DeviceCheckWithoutDeviceLeavesEveryValueEmpty()
		{
			// The device is read first, so the empty values that follow prove a failed read
			// overwrites earlier values.
			Assert.DoesNotContain("", DeviceManageTests.ReadDevice(Device));
			Assert.All(DeviceManageTests.ReadDevice(ClosedPort), value => Assert.Equal("", value));
			// CompareVersion gives true for an empty version as well as for the device's
			// 6.3.20.100.
			Assert.True(DeviceManage.CompareVersion());
		}

		[Fact]
		public void RegistrationCodeIsRefusedWithTheDevicesMessage()
		{
			InteractionAPIs.BaseUriString = Device;
			Assert.False(DeviceManage.CheckVHRegistryCode("QVPP-0000-0000"));
			Assert.False(DeviceManage.SetVHRegistryCode("QVPP-0000-0000"));
			InteractionAPIs.ApiResult result = new InteractionAPIs.ApiResult();
			// Called directly because the two boolean checks do not expose the refusal message.
			InteractionAPIs.PostSetVHRegCode("QVPP-0000-0000", result);
			Assert.Equal("registration code refused", result.Msg);
		}

		// Runs an upload against uri and returns the error its client reports on completion, null on success.
		private static Exception Upload(string uri, WebClient client, Action upload)
		{
			InteractionAPIs.BaseUriString = uri;
			TaskCompletionSource<Exception> done = new TaskCompletionSource<Exception>();
			// The handler is removed in finally so handlers do not pile up on the shared static
			// client across calls.
			UploadDataCompletedEventHandler handler = (sender, e) => done.TrySetResult(e.Error);
			client.UploadDataCompleted += handler;
			try
			{
				upload();
				// Fails after 30 seconds instead of hanging when no completion arrives.
				Assert.True(done.Task.Wait(30000));
				return done.Task.Result;
			}
			finally
			{
				client.UploadDataCompleted -= handler;
			}
		}

		[Fact]
		public void FirmwareUploadFailsWithoutDeviceAndThenReachesIt()
		{
			// The failing upload runs first, showing the same client uploads again after an error.
			Assert.NotNull(DeviceManageTests.Upload(ClosedPort, DeviceManage.UpgradeClient, DeviceManage.UpgradeFirmware));
			Assert.Null(DeviceManageTests.Upload(Device, DeviceManage.UpgradeClient, DeviceManage.UpgradeFirmware));
		}

		[Fact]
		public void VHServerUploadFailsWithoutDeviceAndThenReachesIt()
		{
			Assert.NotNull(DeviceManageTests.Upload(ClosedPort, DeviceManage.VHUpgradeClient, DeviceManage.UpgradeVHServer));
			Assert.Null(DeviceManageTests.Upload(Device, DeviceManage.VHUpgradeClient, DeviceManage.UpgradeVHServer));
		}

		[Fact]
		public void SocketClientConnectsAndIsMadeAnewAfterDispose()
		{
			InteractionAPIs.BaseUriString = Device;
			ManualResetEventSlim connected = new ManualResetEventSlim();
			Socket socket = DeviceManage.SocketClient;
			socket.On(Socket.EVENT_CONNECT, () => connected.Set());
			Assert.True(connected.Wait(10000));
			DeviceManage.DisposeSocketIO();
			// After dispose the connect listener is gone and SocketClient builds a new socket,
			// which the last call releases.
			Assert.False(socket.HasListeners(Socket.EVENT_CONNECT));
			Assert.NotSame(socket, DeviceManage.SocketClient);
			DeviceManage.DisposeSocketIO();
		}
	}
}
