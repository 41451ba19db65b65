// Stand-in for the game backend's response types (GameSparks.Api.Responses).
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        public GSData Errors { get; private set; }
        public bool HasErrors => Errors != null;
        public GSData ScriptData { get; } = new GSData();
        internal void Fail(string key, object value) => Errors = new GSData(new Dictionary<string, object> { [key] = value });
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public string DisplayName { get; internal set; }
        public bool? NewPlayer { get; internal set; }
    }

    public class LogEventResponse : GSTypedResponse { }
    public class ChangeUserDetailsResponse : GSTypedResponse { }
    public class BuyVirtualGoodResponse : GSTypedResponse { }
    public class ConsumeVirtualGoodResponse : GSTypedResponse { }

    public class GetPropertyResponse : GSTypedResponse
    {
        public GSData Property { get; internal set; }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public GSData VirtualGoods { get; internal set; }
    }
}
