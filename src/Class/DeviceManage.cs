/*
 * Caches device information read over the device's HTTP API and uploads two bundled files: a
 * firmware image and a server binary. GetInfo, GetSSID and GetMac make synchronous InteractionAPIs
 * calls and store JSON fields in static strings, with empty strings on failure. CompareVersion
 * then checks the cached version against the bundled one. Lazily created instances, each behind
 * its own lock, hold a Socket.IO client and two WebClients used for hand-built multipart POST
 * uploads. Every endpoint comes from InteractionAPIs.BaseUriString, or DefaultUriString when that
 * is null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Text;
using Quobject.SocketIoClientDotNet.Client;




namespace QuadaVel.ProPlusUpdater.Class
{
	public static class DeviceManage
	{
		/// <summary>
		/// The setters are private and Init, GetInfo, GetSSID and GetMac assign the backing fields
		/// directly, so these values change only through those calls.
		/// </summary>
		public static string Ssid
		{
			get
			{
				return DeviceManage._ssid;
			}
			private set
			{
				DeviceManage._ssid = value;
			}
		}

		public static string MacAddress
		{
			get
			{
				return DeviceManage._macAddress;
			}
			private set
			{
				DeviceManage._macAddress = value;
			}
		}

		public static string Version
		{
			get
			{
				return DeviceManage._version;
			}
			private set
			{
				DeviceManage._version = value;
			}
		}

		public static string Region
		{
			get
			{
				return DeviceManage._region;
			}
			private set
			{
				DeviceManage._region = value;
			}
		}

		public static string Serial
		{
			get
			{
				return DeviceManage._serial;
			}
			private set
			{
				DeviceManage._serial = value;
			}
		}

		public static string Type
		{
			get
			{
				return DeviceManage._type;
			}
			private set
			{
				DeviceManage._type = value;
			}
		}

		public static string SubType
		{
			get
			{
				return DeviceManage._subType;
			}
			private set
			{
				DeviceManage._subType = value;
			}
		}

		/// <summary>
		/// Clears all seven cached values to empty strings; the firmware constants, socket and web
		/// clients are left as they are.
		/// </summary>
		public static void Init()
		{
			DeviceManage._ssid = "";
			DeviceManage._macAddress = "";
			DeviceManage._version = "";
			DeviceManage._region = "";
			DeviceManage._serial = "";
			DeviceManage._type = "";
			DeviceManage._subType = "";
		}

		/// <summary>
		/// Builds the client on first read under _socketClientLock so concurrent readers share one
		/// instance; after DisposeSocketIO nulls the field, the next read connects again using the
		/// base URI current at that time.
		/// </summary>
		public static Socket SocketClient
		{
			get
			{
				lock (DeviceManage._socketClientLock)
				{
					if (object.Equals(null, DeviceManage._socketClient))
					{
						DeviceManage.CreateSocketIO();
					}
					return DeviceManage._socketClient;
				}
			}
		}

		private static void CreateSocketIO()
		{
			string uri = (InteractionAPIs.BaseUriString != null) ? InteractionAPIs.BaseUriString : InteractionAPIs.DefaultUriString;
			DeviceManage.SetupSocketIO(uri);
		}

		private static void SetupSocketIO(string uri)
		{
			DeviceManage.DisposeSocketIO();
			DeviceManage._socketClient = IO.Socket(uri + ":8080", new IO.Options
			{
				ForceNew = true,
				Multiplex = true,
				Timeout = 10000L,
				AutoConnect = true,
				Reconnection = true,
				ReconnectionDelay = 500L
			});
		}

		/// <summary>
		/// Connect, disconnect and reconnect listeners are removed before Disconnect, so those
		/// handlers do not run during teardown; with no client this does nothing.
		/// </summary>
		public static void DisposeSocketIO()
		{
			if (DeviceManage._socketClient != null)
			{
				if (DeviceManage._socketClient.HasListeners(Socket.EVENT_CONNECT))
				{
					DeviceManage._socketClient.Off(Socket.EVENT_CONNECT);
				}
				if (DeviceManage._socketClient.HasListeners(Socket.EVENT_DISCONNECT))
				{
					DeviceManage._socketClient.Off(Socket.EVENT_DISCONNECT);
				}
				if (DeviceManage._socketClient.HasListeners(Socket.EVENT_RECONNECT))
				{
					DeviceManage._socketClient.Off(Socket.EVENT_RECONNECT);
				}
				DeviceManage._socketClient.Disconnect();
				DeviceManage._socketClient.Close();
				DeviceManage._socketClient = null;
			}
		}

		/// <summary>
		/// Copies version, region, serial, type and subtype from the info endpoint's JSON object,
		/// turning a missing field into an empty string; a failed request or a body that is not a
		/// JSON object clears all five, while SSID and MAC stay untouched.
		/// </summary>
		public static void GetInfo()
		{
			InteractionAPIs.ApiResult apiResult = new InteractionAPIs.ApiResult();
			InteractionAPIs.GetQuadaVelVersionSync(apiResult);
			if (apiResult.Success && apiResult.Object != null)
			{
				// Each read of apiResult.Object parses Content again, so the body is parsed once
				// per access here.
				DeviceManage._version = ((apiResult.Object["version"] != null) ? apiResult.Object["version"].ToString() : null);
				DeviceManage._version = ((DeviceManage._version == null) ? "" : DeviceManage._version);
				DeviceManage._region = ((apiResult.Object["region"] != null) ? apiResult.Object["region"].ToString() : null);
				DeviceManage._region = ((DeviceManage._region == null) ? "" : DeviceManage._region);
				DeviceManage._serial = ((apiResult.Object["serial"] != null) ? apiResult.Object["serial"].ToString() : null);
				DeviceManage._serial = ((DeviceManage._serial == null) ? "" : DeviceManage._serial);
				DeviceManage._type = ((apiResult.Object["type"] != null) ? apiResult.Object["type"].ToString() : null);
				DeviceManage._type = ((DeviceManage._type == null) ? "" : DeviceManage._type);
				DeviceManage._subType = ((apiResult.Object["subtype"] != null) ? apiResult.Object["subtype"].ToString() : null);
				DeviceManage._subType = ((DeviceManage._subType == null) ? "" : DeviceManage._subType);
			}
			else
			{
				DeviceManage._version = "";
				DeviceManage._region = "";
				DeviceManage._serial = "";
				DeviceManage._type = "";
				DeviceManage._subType = "";
			}
		}

		/// <summary>
		/// Stores the ssid field from the network endpoint, or an empty string when the request
		/// fails or the body is not a JSON object; GetMac follows the same pattern with the mac
		/// field.
		/// </summary>
		public static void GetSSID()
		{
			InteractionAPIs.ApiResult apiResult = new InteractionAPIs.ApiResult();
			InteractionAPIs.GetWifiInfoSync(apiResult);
			if (apiResult.Success && apiResult.Object != null)
			{
				DeviceManage._ssid = apiResult.Object["ssid"].ToString();
			}
			else
			{
				DeviceManage._ssid = "";
			}
		}

		public static void GetMac()
		{
			InteractionAPIs.ApiResult apiResult = new InteractionAPIs.ApiResult();
			InteractionAPIs.GetMacAddressSync(apiResult);
			if (apiResult.Success && apiResult.Object != null)
			{
				DeviceManage._macAddress = apiResult.Object["mac"].ToString();
			}
			else
			{
				DeviceManage._macAddress = "";
			}
		}

		/// <summary>
		/// True when the cached device version is lower than the bundled firmware version; if
		/// GetInfo has not filled the version, the empty string counts as all zeros and the result
		/// is true.
		/// </summary>
		public static bool CompareVersion()
		{
			return DeviceManage.CompareVersion(DeviceManage._version, DeviceManage._fwVersion);
		}

		private static bool CompareVersion(string oldver, string newver)
		{
			bool result = false;
			string[] oldParts = oldver.Split(new string[]
			{
				"."
			}, StringSplitOptions.None);
			string[] newParts = newver.Split(new string[]
			{
				"."
			}, StringSplitOptions.None);
			List<int> oldNumbers = new List<int>();
			List<int> newNumbers = new List<int>();
			int count = (oldParts.Length > newParts.Length) ? oldParts.Length : newParts.Length;
			for (int i = 0; i < count; i++)
			{
				// An empty old part counts as 0, which is how an empty cached version becomes
				// zeros; int.Parse throws on any non-numeric part.
				oldNumbers.Add((i < oldParts.Length && oldParts[i] != "") ? int.Parse(oldParts[i]) : 0);
				newNumbers.Add((i < newParts.Length) ? int.Parse(newParts[i]) : 0);
			}
			for (int j = 0; j < oldNumbers.Count; j++)
			{
				if (oldNumbers[j] != newNumbers[j])
				{
					if (oldNumbers[j] < newNumbers[j])
					{
						result = true;
						break;
					}
					result = false;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Read this property before UpgradeFirmware, which uses the backing field directly and
		/// needs the client to exist already.
		/// </summary>
		public static WebClient UpgradeClient
		{
			get
			{
				lock (DeviceManage._upgradeClientLock)
				{
					if (object.Equals(null, DeviceManage._upgradeClient))
					{
						DeviceManage._upgradeClient = new WebClient();
					}
					return DeviceManage._upgradeClient;
				}
			}
		}

		public static void UpgradeFirmware()
		{
			DeviceManage.UpgradeFirmware("upgradepro", DeviceManage._fwFile, DeviceManage._fwHash);
		}

		/// <summary>
		/// Reads the file, resolved against the application base directory, fully into memory and
		/// POSTs it as multipart/form-data to the command path under the base URI, with the same
		/// credentials the REST calls use.
		/// </summary>
		private static void UpgradeFirmware(string upgradeCmd, string upgradeFile, string hash)
		{
			string fileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, upgradeFile);
			string uri = (InteractionAPIs.BaseUriString != null) ? InteractionAPIs.BaseUriString : InteractionAPIs.DefaultUriString;
			Console.WriteLine("UpgradeFirmware xxx {0}", uri);
			DeviceManage._upgradeClient.Credentials = new NetworkCredential("QuadaVel", InteractionAPIs.Password);
			System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			byte[] array = new byte[fileStream.Length];
			fileStream.Read(array, 0, Convert.ToInt32(fileStream.Length));
			fileStream.Close();
			// Each part opens with two dashes plus the boundary named in the Content-Type header,
			// and the closing line adds two trailing dashes; the files part carries the image as
			// pro.bin and the digest part carries _fwHash.
			List<byte> list = new List<byte>();
			list.AddRange(Encoding.UTF8.GetBytes("------WebKitFormBoundary7MA4YWxkTrZu0gW\r\n"));
			list.AddRange(Encoding.UTF8.GetBytes("Content-Disposition: form-data; name=\"files\"; filename=\"pro.bin\"\r\n"));
			list.AddRange(Encoding.UTF8.GetBytes("Content-Type:application/octet-stream\r\n\r\n"));
			list.AddRange(array);
			list.AddRange(Encoding.UTF8.GetBytes("\r\n"));
			list.AddRange(Encoding.UTF8.GetBytes("------WebKitFormBoundary7MA4YWxkTrZu0gW\r\n"));
			list.AddRange(Encoding.UTF8.GetBytes("Content-Disposition: form-data; name=\"digest\"\r\n\r\n"));
			list.AddRange(Encoding.UTF8.GetBytes(hash + "\r\n"));
			list.AddRange(Encoding.UTF8.GetBytes("------WebKitFormBoundary7MA4YWxkTrZu0gW--\r\n"));
			// This boundary must equal the body delimiters without their leading two dashes, or
			// the server cannot split the parts.
			DeviceManage._upgradeClient.Headers.Add("Content-Type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
			byte[] array2 = new byte[list.Count];
			list.CopyTo(array2);
			// UploadDataAsync returns immediately; completion, progress and errors are reported
			// through the WebClient's events.
			DeviceManage._upgradeClient.UploadDataAsync(new Uri(uri + "/" + upgradeCmd), "POST", array2);
		}

		/// <summary>
		/// A separate client with its own lock serves the server-binary upload; read it before
		/// UpgradeVHServer for the same reason as UpgradeClient.
		/// </summary>
		public static WebClient VHUpgradeClient
		{
			get
			{
				lock (DeviceManage._vhUpgradeClientLock)
				{
					if (object.Equals(null, DeviceManage._vhUpgradeClient))
					{
						DeviceManage._vhUpgradeClient = new WebClient();
					}
					return DeviceManage._vhUpgradeClient;
				}
			}
		}

		/// <summary>
		/// True only when the call returns 200 and the upper-cased body contains OK; a body such as
		/// {"status":"ok"} passes, a non-200 reply fails.
		/// </summary>
		public static bool CheckVHRegistryCode(string regCode)
		{
			InteractionAPIs.ApiResult apiResult = new InteractionAPIs.ApiResult();
			InteractionAPIs.PostCheckVHRegCode(regCode, apiResult);
			bool result;
			if (apiResult.Success && apiResult.Content != null)
			{
				Console.WriteLine("注册码检查{0}", apiResult.Content.ToUpper());
				if (apiResult.Content.ToUpper().Contains("OK"))
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				Console.WriteLine("注册码检查失败");
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns only whether the HTTP call returned 200; the response body is not inspected.
		/// </summary>
		public static bool SetVHRegistryCode(string regCode)
		{
			InteractionAPIs.ApiResult apiResult = new InteractionAPIs.ApiResult();
			InteractionAPIs.PostSetVHRegCode(regCode, apiResult);
			if (apiResult.Success)
			{
				Console.WriteLine("注册成功");
			}
			else
			{
				Console.WriteLine("注册失败");
			}
			return apiResult.Success;
		}

		public static void UpgradeVHServer()
		{
			DeviceManage.UpgradeVHServer("vh/install", DeviceManage._vhFile);
		}

		/// <summary>
		/// Same upload as UpgradeFirmware, but with one vh part named vhserver and no digest part.
		/// </summary>
		private static void UpgradeVHServer(string upgradeCmd, string upgradeFile)
		{
			string fileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, upgradeFile);
			string uri = (InteractionAPIs.BaseUriString != null) ? InteractionAPIs.BaseUriString : InteractionAPIs.DefaultUriString;
			Console.WriteLine("UpgradeFirmware xxx {0}", uri);
			DeviceManage._vhUpgradeClient.Credentials = new NetworkCredential("QuadaVel", InteractionAPIs.Password);
			System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			byte[] array = new byte[fileStream.Length];
			fileStream.Read(array, 0, Convert.ToInt32(fileStream.Length));
			fileStream.Close();
			List<byte> list = new List<byte>();
			list.AddRange(Encoding.UTF8.GetBytes("------WebKitFormBoundary7MA4YWxkTrZu0gW\r\n"));
			list.AddRange(Encoding.UTF8.GetBytes("Content-Disposition: form-data; name=\"vh\"; filename=\"vhserver\"\r\n"));
			list.AddRange(Encoding.UTF8.GetBytes("Content-Type:application/octet-stream\r\n\r\n"));
			list.AddRange(array);
			list.AddRange(Encoding.UTF8.GetBytes("\r\n"));
			list.AddRange(Encoding.UTF8.GetBytes("------WebKitFormBoundary7MA4YWxkTrZu0gW--\r\n"));
			DeviceManage._vhUpgradeClient.Headers.Add("Content-Type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
			byte[] array2 = new byte[list.Count];
			list.CopyTo(array2);
			DeviceManage._vhUpgradeClient.UploadDataAsync(new Uri(uri + "/" + upgradeCmd), "POST", array2);
		}

		private static string _fwFile = "Resources/pro.bin";

		/// <summary>
		/// Must keep only numeric dot-separated parts, since CompareVersion parses each with
		/// int.Parse.
		/// </summary>
		private static string _fwVersion = "6.3.30.267";

		private static string _fwHash = "b2f1fb757e8166ee71b8075f04a6790e61d91b8224b8f161835c70b320064f909369e99fa23b56ee901fd0f6aa6d88e6b994503473df60bf0016950679be2cc4bbfbe4443cededaef61c883d389299c79a22d54d64c2290daba100c6eb2d4fab13c0be942ac9e23e89dd317a6f9c91c7e0e41828463d566a4c9d7e3c4fecbcfe";

		private static string _vhFile = "Resources/vhserver";

		private static string _ssid = "";

		private static string _macAddress = "";

		private static string _version = "";

		private static string _region = "";

		private static string _serial = "";

		private static string _type = "";

		private static string _subType = "";

		private static Socket _socketClient = null;

		private static object _socketClientLock = new object();

		private static WebClient _upgradeClient = null;

		private static object _upgradeClientLock = new object();

		private static WebClient _vhUpgradeClient = null;

		private static object _vhUpgradeClientLock = new object();
	}
}
