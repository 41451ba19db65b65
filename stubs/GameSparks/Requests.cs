// Stand-in for the game backend's requests (GameSparks.Api.Requests): each is answered at once by the local account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse, new()
    {
        public Dictionary<string, object> JSONData { get; } = new Dictionary<string, object>();
        internal virtual bool NeedsAuthentication => true;

        /// <summary>
        /// The flag is ignored in this stub. In GameSparks a durable request is kept and sent again
        /// once the connection returns.
        /// </summary>
        public TRequest SetDurable(bool durable) => (TRequest)this;
        protected TRequest Set(string key, object value) { JSONData[key] = value; return (TRequest)this; }
        internal object Get(string key) => JSONData.GetValueOrDefault(key);

        /// <summary>
        /// The callback runs at once, inside Send, in this stub. GameSparks answers later, once its
        /// server replies.
        /// </summary>
        public void Send(Action<TResponse> callback)
        {
            var response = new TResponse();
            if (NeedsAuthentication && !GS.Authenticated) response.Fail("authentication", "NOTAUTHORIZED");
            else Answer(GSAccount.Load(), response);
            callback?.Invoke(response);
        }

        internal abstract void Answer(GSAccount account, TResponse response);
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        internal override bool NeedsAuthentication => false;
        internal override void Answer(GSAccount a, AuthenticationResponse r) => Authenticate(a, r);

        // The first login of a day grants one card pack, reported by the next account details.
        internal static void Authenticate(GSAccount a, AuthenticationResponse r)
        {
            r.NewPlayer = !File.Exists(GSAccount.FilePath);
            if (a.LoginDay != GSAccount.Today)
            {
                a.LoginDay = GSAccount.Today;
                a.AddGood("card_packs", 1);
                a.ReceivedLoginCards = true;
            }
            a.Save();
            GS.Authenticated = true;
            r.DisplayName = a.DisplayName;
            r.ScriptData.BaseData["trophies"] = a.Trophies;
        }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        /// <summary>
        /// The token is stored but never checked, and connecting authenticates the local account
        /// whatever the token is. GameSparks verifies the token with Facebook.
        /// </summary>
        public FacebookConnectRequest SetAccessToken(string token) => Set("accessToken", token);
        public FacebookConnectRequest SetSwitchIfPossible(bool value) => Set("switchIfPossible", value);
        public FacebookConnectRequest SetSyncDisplayName(bool value) => Set("syncDisplayName", value);
        internal override bool NeedsAuthentication => false;
        internal override void Answer(GSAccount a, AuthenticationResponse r) => DeviceAuthenticationRequest.Authenticate(a, r);
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest SetEventKey(string key) => Set("eventKey", key);
        public LogEventRequest SetEventAttribute(string key, object value) => Set(key, value);

        internal override void Answer(GSAccount a, LogEventResponse r)
        {
            var data = r.ScriptData.BaseData;
            switch (Get("eventKey") as string)
            {
                case "add_trophies":
                    a.Trophies += Convert.ToInt32(Get("trophies") ?? 0);
                    break;
                case "completed_match":
                    bool first = a.MatchDay != GSAccount.Today;
                    if (first) { a.MatchDay = GSAccount.Today; a.AddGood("card_packs", 1); }
                    data["receivedCardPack"] = first;
                    break;
                case "open_card_pack":
                    if (a.Goods.GetValueOrDefault("card_packs") <= 0) { r.Fail("card_packs", "NONE_OWNED"); return; }
                    string[] pool = GSAccount.ConfigList("card_pool"), sizes = GSAccount.ConfigList("pack_sizes");
                    int count = int.Parse(sizes[UnityEngine.Random.Range(0, sizes.Length)]);
                    var cards = Enumerable.Range(0, count).Select(_ => pool[UnityEngine.Random.Range(0, pool.Length)]).ToList();
                    cards.ForEach(c => a.AddGood(c, 1));
                    a.AddGood("card_packs", -1);
                    data["cards"] = cards;
                    data["card_packs"] = a.Goods["card_packs"];
                    break;
                case "delete_player":
                    File.Delete(GSAccount.FilePath);
                    return;
                default:
                    r.Fail("eventKey", "INVALID");
                    return;
            }
            a.Save();
        }
    }

    public class GetPropertyRequest : GSTypedRequest<GetPropertyRequest, GetPropertyResponse>
    {
        public GetPropertyRequest SetPropertyShortCode(string code) => Set("propertyShortCode", code);

        internal override void Answer(GSAccount a, GetPropertyResponse r)
        {
            string code = Get("propertyShortCode") as string, value = code == null ? null : GSAccount.Config(code);
            if (value == null) r.Fail("propertyShortCode", "INVALID");
            else r.Property = new GSData(new Dictionary<string, object> { [code] = value });
        }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest SetDisplayName(string name) => Set("displayName", name);
        internal override void Answer(GSAccount a, ChangeUserDetailsResponse r) { a.DisplayName = Get("displayName") as string; a.Save(); }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        internal override void Answer(GSAccount a, AccountDetailsResponse r)
        {
            r.VirtualGoods = new GSData(a.Goods.Where(g => g.Value > 0).ToDictionary(g => g.Key, g => (object)(double)g.Value));
            r.ScriptData.BaseData["receivedLoginCards"] = a.ReceivedLoginCards;
            if (a.ReceivedLoginCards) { a.ReceivedLoginCards = false; a.Save(); }
        }
    }

    // Billing is unpaid here, so no purchase ever verifies.
    public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public GooglePlayBuyGoodsRequest SetSignature(string signature) => Set("signature", signature);
        public GooglePlayBuyGoodsRequest SetSignedData(string data) => Set("signedData", data);
        internal override void Answer(GSAccount a, BuyVirtualGoodResponse r) => r.Fail("verificationError", 1);
    }

    public class ConsumeVirtualGoodRequest : GSTypedRequest<ConsumeVirtualGoodRequest, ConsumeVirtualGoodResponse>
    {
        public ConsumeVirtualGoodRequest SetShortCode(string code) => Set("shortCode", code);
        public ConsumeVirtualGoodRequest SetQuantity(long quantity) => Set("quantity", quantity);

        internal override void Answer(GSAccount a, ConsumeVirtualGoodResponse r)
        {
            string code = Get("shortCode") as string;
            int quantity = Convert.ToInt32(Get("quantity") ?? 1L);
            if (code == null || a.Goods.GetValueOrDefault(code) < quantity) { r.Fail("shortCode", "INSUFFICIENT_QUANTITY"); return; }
            a.AddGood(code, -quantity);
            a.Save();
        }
    }
}
