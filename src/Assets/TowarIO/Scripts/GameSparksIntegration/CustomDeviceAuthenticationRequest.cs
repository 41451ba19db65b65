using System.Collections.Generic;
using GameSparks.Api.Requests;

namespace Assets.TowarIO.Scripts.GameSparksIntegration
{
	/// <summary>
	/// A custom implementation of GameSparks' DeviceAuthenticationRequest that lets us change the authentication
	/// token after making the request. More efficient than creating a new request from scratch.
	/// </summary>
	public class CustomDeviceAuthenticationRequest : DeviceAuthenticationRequest
	{
		public CustomDeviceAuthenticationRequest SetDeviceID(string id)
		{
			// Remove then Add replaces any earlier device ID. Add alone throws when the key
			// already exists.
			var dict = JSONData as Dictionary<string, object>;
			dict.Remove("deviceId");
			dict.Add("deviceId", id);
			return this;
		}
	}
}
