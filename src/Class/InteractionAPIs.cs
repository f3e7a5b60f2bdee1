/*
 * Wraps RestSharp calls to the device's HTTP API. Public methods name an endpoint and timeout and
 * delegate to GetSync or PostSync, which build a fresh RestClient against BaseUriString or, when
 * that is null, the default address, attach Password as network credentials, and fill a
 * caller-supplied ApiResult. Only HTTP 200 counts as success; other replies go through
 * GetResultMsg to fill Msg. ApiResult parses its Content text as JSON on demand.
 */
using System;
using System.Net;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace QuadaVel.ProPlusUpdater.Class
{
	public class InteractionAPIs
	{
		public static string DefaultUriString
		{
			get
			{
				return InteractionAPIs._defaultUriString;
			}
			private set
			{
				InteractionAPIs._defaultUriString = value;
			}
		}

		/// <summary>
		/// Quick reads use 3000 ms timeouts, the camera read 5000 ms, and the list and
		/// configuration reads 30000 ms.
		/// </summary>
		public static void GetQuadaVelVersionSync(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.GetSync("info", result, 3000);
		}

		public static void GetMacAddressSync(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.GetSync("mac", result, 3000);
		}

		public static void GetWifiInfoSync(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.GetSync("network", result, 3000);
		}

		public static void GetQuadaVelVHStateSync(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.GetSync("vh", result, 3000);
		}

		public static void PostCheckVHRegCode(string regCode, InteractionAPIs.ApiResult result)
		{
			// The body is a JSON object with a single regcode field, built by concatenation.
			string body = "{\"regcode\":\"" + regCode + "\"}";
			InteractionAPIs.PostSync("vh/reg", body, result);
		}

		public static void PostSetVHRegCode(string regCode, InteractionAPIs.ApiResult result)
		{
			string body = "{\"regcode\":\"" + regCode + "\"}";
			InteractionAPIs.PostSync("vh/register", body, result);
		}

		public static void PostVHStart(InteractionAPIs.ApiResult result)
		{
			// Sends an empty request body.
			InteractionAPIs.PostSync("vh/start", "", result);
		}

		public static void PostVHStop(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.PostSync("vh/stop", "", result);
		}

		public static void GetCameraModeSync(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.GetSync("camera", result, 5000);
		}

		public static void GetNetworkMode(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.GetSync("networkmode", result, 30000);
		}

		public static void GetWifiListSync(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.GetSync("iwlist", result, 30000);
		}

		public static void GetChannelListSync(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.GetSync("channellist", result, 30000);
		}

		public static void GetLanInfoSync(InteractionAPIs.ApiResult result)
		{
			InteractionAPIs.GetSync("lanconfig", result, 30000);
		}

		/// <summary>
		/// Blocks until the response arrives or the timeout in milliseconds expires; a null result
		/// discards the outcome.
		/// </summary>
		private static void GetSync(string api, InteractionAPIs.ApiResult result, int timeout = 30000)
		{
			RestClient restClient = new RestClient((InteractionAPIs.BaseUriString != null) ? InteractionAPIs.BaseUriString : InteractionAPIs.DefaultUriString);
			RestRequest restRequest = new RestRequest(api);
			restRequest.Credentials = new NetworkCredential("QuadaVel", InteractionAPIs.Password);
			restRequest.Timeout = timeout;
			IRestResponse response = restClient.Get(restRequest);
			// Fields are reset first so a reused ApiResult never keeps values from an earlier
			// call.
			if (result != null)
			{
				result.Success = false;
				result.Content = "";
				result.Msg = "";
				// Any other status, including a timeout or failed connection, leaves Success false
				// and Content empty.
				if (response.StatusCode == HttpStatusCode.OK)
				{
					result.Content = response.Content;
					result.Success = true;
				}
				else
				{
					InteractionAPIs.GetResultMsg(response, result);
				}
			}
		}

		/// <summary>
		/// Same flow as GetSync with a fixed 30000 ms timeout, sending body as the raw
		/// application/json request body.
		/// </summary>
		private static void PostSync(string api, string body, InteractionAPIs.ApiResult result)
		{
			RestClient restClient = new RestClient((InteractionAPIs.BaseUriString != null) ? InteractionAPIs.BaseUriString : InteractionAPIs.DefaultUriString);
			RestRequest restRequest = new RestRequest(api);
			restRequest.Credentials = new NetworkCredential("QuadaVel", InteractionAPIs.Password);
			restRequest.Timeout = 30000;
			restRequest.AddParameter("application/json", body, ParameterType.RequestBody);
			IRestResponse response = restClient.Post(restRequest);
			if (result != null)
			{
				result.Success = false;
				result.Content = "";
				result.Msg = "";
				if (response.StatusCode == HttpStatusCode.OK)
				{
					result.Content = response.Content;
					result.Success = true;
				}
				else
				{
					InteractionAPIs.GetResultMsg(response, result);
				}
			}
		}

		/// <summary>
		/// Unlike PostSync, a successful reply leaves Content empty, so only Success and Msg carry
		/// information.
		/// </summary>
		private static void PutSync(string api, string body, InteractionAPIs.ApiResult result)
		{
			RestClient restClient = new RestClient((InteractionAPIs.BaseUriString != null) ? InteractionAPIs.BaseUriString : InteractionAPIs.DefaultUriString);
			RestRequest restRequest = new RestRequest(api);
			restRequest.Credentials = new NetworkCredential("QuadaVel", InteractionAPIs.Password);
			restRequest.Timeout = 30000;
			restRequest.AddParameter("application/json", body, ParameterType.RequestBody);
			IRestResponse response = restClient.Put(restRequest);
			if (result != null)
			{
				result.Success = false;
				result.Content = "";
				result.Msg = "";
				if (response.StatusCode == HttpStatusCode.OK)
				{
					result.Success = true;
				}
				else
				{
					InteractionAPIs.GetResultMsg(response, result);
				}
			}
		}

		/// <summary>
		/// Runs without a timeout and reports through handler from RestSharp's callback; a null
		/// handler discards the outcome.
		/// </summary>
		private static void GetAsync(string api, InteractionAPIs.ApiDelegate handler)
		{
			RestClient restClient = new RestClient((InteractionAPIs.BaseUriString != null) ? InteractionAPIs.BaseUriString : InteractionAPIs.DefaultUriString);
			RestRequest restRequest = new RestRequest(api, Method.GET);
			restRequest.Credentials = new NetworkCredential("QuadaVel", InteractionAPIs.Password);
			restClient.ExecuteAsync(restRequest, delegate(IRestResponse response)
			{
				if (handler != null)
				{
					InteractionAPIs.ApiEventArgs apiEventArgs = new InteractionAPIs.ApiEventArgs(api);
					if (response.StatusCode == HttpStatusCode.OK)
					{
						apiEventArgs.Content = response.Content;
						apiEventArgs.Success = true;
					}
					else
					{
						InteractionAPIs.GetResultMsg(response, apiEventArgs);
					}
					handler(apiEventArgs);
				}
			});
		}

		/// <summary>
		/// A null body sends no request body; success sets only Success, leaving Content empty.
		/// </summary>
		private static void PostAsync(string api, string body, InteractionAPIs.ApiDelegate handler)
		{
			RestClient restClient = new RestClient((InteractionAPIs.BaseUriString != null) ? InteractionAPIs.BaseUriString : InteractionAPIs.DefaultUriString);
			RestRequest restRequest = new RestRequest(api, Method.POST);
			if (body != null)
			{
				restRequest.AddParameter("application/json", body, ParameterType.RequestBody);
			}
			restRequest.Credentials = new NetworkCredential("QuadaVel", InteractionAPIs.Password);
			restClient.ExecuteAsync(restRequest, delegate(IRestResponse response)
			{
				if (handler != null)
				{
					InteractionAPIs.ApiEventArgs apiEventArgs = new InteractionAPIs.ApiEventArgs(api);
					if (response.StatusCode == HttpStatusCode.OK)
					{
						apiEventArgs.Success = true;
					}
					else
					{
						InteractionAPIs.GetResultMsg(response, apiEventArgs);
					}
					handler(apiEventArgs);
				}
			});
		}

		/// <summary>
		/// For a 500 reply Msg becomes the message field of a JSON body, or the raw body if that
		/// fails; otherwise the status description, else the transport error message. Any exception
		/// is swallowed, leaving Msg unchanged.
		/// </summary>
		private static void GetResultMsg(IRestResponse res, InteractionAPIs.IApiResult args)
		{
			try
			{
				if (res.StatusCode == HttpStatusCode.InternalServerError)
				{
					try
					{
						JObject jobject = JObject.Parse(res.Content);
						args.Msg = jobject["message"].ToString();
					}
					catch
					{
						args.Msg = res.Content;
					}
				}
				else
				{
					if (res.StatusDescription != null)
					{
						args.Msg = res.StatusDescription;
					}
					else
					{
						if (res.ErrorMessage != null)
						{
							args.Msg = res.ErrorMessage;
						}
					}
				}
			}
			catch
			{
			}
		}

		private static string _defaultUriString = "http://192.168.9.67";

		/// <summary>
		/// When set, replaces the default address for every request, the socket and both uploads.
		/// </summary>
		public static string BaseUriString = null;

		public static string Password = "";

		/// <summary>
		/// Starts as a failure with empty Content and Msg until a helper fills it.
		/// </summary>
		public class ApiResult : InteractionAPIs.IApiResult
		{
			public bool Success { get; set; }

			public string Content { get; set; }

			public string Msg { get; set; }

			/// <summary>
			/// Parses Content on every read and returns null when it is not a JSON object,
			/// including the empty Content of a failed call.
			/// </summary>
			public JObject Object
			{
				get
				{
					JObject result;
					try
					{
						result = JObject.Parse(this.Content);
					}
					catch
					{
						result = null;
					}
					return result;
				}
			}

			public JArray Array
			{
				get
				{
					JArray result;
					try
					{
						result = JArray.Parse(this.Content);
					}
					catch
					{
						result = null;
					}
					return result;
				}
			}

			public ApiResult()
			{
				this.Success = false;
				this.Content = "";
				this.Msg = "";
			}
		}

		/// <summary>
		/// The async helpers set only Command, leaving Parameter and Value null.
		/// </summary>
		public class ApiEventArgs : InteractionAPIs.ApiResult
		{
			public string Command { get; private set; }

			public string Parameter { get; private set; }

			public string Value { get; private set; }

			public ApiEventArgs(string command)
			{
				this.Command = command;
				this.Parameter = null;
				this.Value = null;
			}

			public ApiEventArgs(string command, string parameter)
			{
				this.Command = command;
				this.Parameter = parameter;
				this.Value = null;
			}

			public ApiEventArgs(string command, string parameter, string value)
			{
				this.Command = command;
				this.Parameter = parameter;
				this.Value = value;
			}
		}

		public delegate void ApiDelegate(InteractionAPIs.ApiEventArgs args);

		public interface IApiResult
		{
			bool Success { get; set; }

			string Content { get; set; }

			string Msg { get; set; }

			JObject Object { get; }

			JArray Array { get; }
		}
	}
}
