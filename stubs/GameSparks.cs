// Stand-in for the GameSparks SDK and the game's server behind it (GameSparks.Core, .Api,
// .Api.Requests, .Api.Responses): requests are answered from a JSON data file. GSServer is this
// stand-in's own host-facing part; with no readable file every response has errors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api { }

namespace GameSparks.Core
{
    public class GSData
    {
        internal readonly JsonObject m_Data;

        public GSData(JsonObject _Data) { m_Data = _Data ?? new JsonObject(); }

        JsonValue Value(string _Key) => m_Data[_Key] as JsonValue;

        public bool ContainsKey(string _Key) => m_Data.ContainsKey(_Key);
        public int? GetInt(string _Key) => Value(_Key)?.Deserialize<int>();
        public long? GetLong(string _Key) => Value(_Key)?.Deserialize<long>();
        public bool? GetBoolean(string _Key) => Value(_Key)?.Deserialize<bool>();
        public string GetString(string _Key) => m_Data[_Key]?.ToString();
        public GSData GetGSData(string _Key) => m_Data[_Key] is JsonObject Data ? new GSData(Data) : null;
        public List<GSData> GetGSDataList(string _Key) => (m_Data[_Key] as JsonArray)?.Select(d => new GSData(d as JsonObject)).ToList();
        public List<float> GetFloatList(string _Key) => (m_Data[_Key] as JsonArray)?.Select(d => d.Deserialize<float>()).ToList();
        public override string ToString() => m_Data.ToJsonString();
    }

    public static class GSServer
    {
        static string s_DataFile;
        static JsonObject s_Data;

        // Set by the host; GAMESPARKS_DATA or the sample beside the program by default.
        public static string DataFile
        {
            get => s_DataFile ?? Environment.GetEnvironmentVariable("GAMESPARKS_DATA") ?? Path.Combine(AppContext.BaseDirectory, "GameSparksData.json");
            set { s_DataFile = value; s_Data = null; }
        }

        internal static JsonObject Data
        {
            get
            {
                if (s_Data == null && File.Exists(DataFile))
                {
                    try { s_Data = JsonNode.Parse(File.ReadAllText(DataFile)) as JsonObject; }
                    catch (JsonException) { }
                }
                return s_Data;
            }
        }

        /// <summary>
        /// A missing section is created in the parsed data. Every change, such as those from
        /// LogEventRequest, stays in memory and is never written back to DataFile, unlike the
        /// GameSparks server, which keeps it.
        /// </summary>
        internal static JsonObject Section(string _Name) => (JsonObject)(Data[_Name] ??= new JsonObject());
        internal static JsonObject Player => Section("Player");

        internal static JsonArray Leaderboard(string _ShortCode) =>
            new JsonArray((Section("Leaderboards")[_ShortCode] as JsonArray ?? new JsonArray())
                .OrderByDescending(e => e["Score"]?.Deserialize<long>() ?? 0).Select(e => e.DeepClone()).ToArray());
    }
}

namespace GameSparks.Api.Responses
{
    public class GSResponse
    {
        public GSData Errors { get; internal set; }
        public bool HasErrors => Errors != null;
        public GSData ScriptData { get; internal set; }
    }

    public class AuthenticationResponse : GSResponse { }
    public class GetPropertyResponse : GSResponse { public GSData Property { get; internal set; } }
    public class LogEventResponse : GSResponse { }

    public class AccountDetailsResponse : GSResponse
    {
        public string UserId { get; internal set; }
        public string DisplayName { get; internal set; }
        public GSData ExternalIds { get; internal set; }
    }

    public class LeaderboardData : GSData
    {
        internal LeaderboardData(JsonObject _Data) : base(_Data) { }
        public string UserId => GetString("UserId");
        public string UserName => GetString("UserName");
        public string Country => GetString("Country");
        public long? Rank => GetLong("Rank");
        public GSData ExternalIds => GetGSData("ExternalIds") ?? new GSData(null);
        public long? GetNumberValue(string _Key) => GetLong(_Key);
    }

    public class LeaderboardDataResponse : GSResponse { public List<LeaderboardData> Data { get; internal set; } }
    public class AroundMeLeaderboardResponse : LeaderboardDataResponse { }
}

namespace GameSparks.Api.Requests
{
    public abstract class GSRequest<TRequest, TResponse> where TRequest : GSRequest<TRequest, TResponse> where TResponse : GSResponse, new()
    {
        protected readonly JsonObject m_Attributes = new JsonObject();

        protected TRequest Set(string _Key, JsonNode _Value)
        {
            m_Attributes[_Key] = _Value;
            return (TRequest)this;
        }

        protected abstract string Answer(TResponse _Response);

        /// <summary>
        /// Answers and calls _Callback before Send returns, where the GameSparks SDK sends the
        /// request to its server and calls back later. A non-null string from Answer replaces the
        /// whole response with one whose Errors holds it under the error key.
        /// </summary>
        public void Send(Action<TResponse> _Callback)
        {
            TResponse Response = new TResponse();
            string Error = GSServer.Data == null ? "server out of reach" : Answer(Response);
            if (Error != null)
                Response = new TResponse { Errors = new GSData(new JsonObject { ["error"] = Error }) };
            _Callback(Response);
        }

        protected static void AnswerPlayer(GSResponse _Response) =>
            _Response.ScriptData = new GSData(GSServer.Player["ScriptData"]?.DeepClone() as JsonObject);
    }

    public class DeviceAuthenticationRequest : GSRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest SetDisplayName(string _Name) => Set("displayName", _Name);
        /// <summary>
        /// Ignores the display name, so every call signs in as the one Player of the data file,
        /// where GameSparks finds or creates an account for the device.
        /// </summary>
        protected override string Answer(AuthenticationResponse _Response) { AnswerPlayer(_Response); return null; }
    }

    public class FacebookConnectRequest : GSRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest SetAccessToken(string _Token) => Set("accessToken", _Token);
        public FacebookConnectRequest SetSyncDisplayName(bool _Sync) => Set("syncDisplayName", _Sync);

        protected override string Answer(AuthenticationResponse _Response)
        {
            // Accepts any non-empty token without checking it with Facebook, and ignores
            // syncDisplayName, where GameSparks verifies the token.
            if (string.IsNullOrEmpty(m_Attributes["accessToken"]?.ToString()))
                return "invalid access token";
            AnswerPlayer(_Response);
            return null;
        }
    }

    public class AccountDetailsRequest : GSRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        protected override string Answer(AccountDetailsResponse _Response)
        {
            JsonObject Player = GSServer.Player;
            _Response.UserId = Player["UserId"]?.ToString();
            _Response.DisplayName = Player["DisplayName"]?.ToString();
            _Response.ExternalIds = new GSData(Player["ExternalIds"]?.DeepClone() as JsonObject);
            AnswerPlayer(_Response);
            return null;
        }
    }

    public class GetPropertyRequest : GSRequest<GetPropertyRequest, GetPropertyResponse>
    {
        public GetPropertyRequest SetPropertyShortCode(string _ShortCode) => Set("shortCode", _ShortCode);

        protected override string Answer(GetPropertyResponse _Response)
        {
            if (!(GSServer.Section("Properties")[m_Attributes["shortCode"].ToString()] is JsonObject Property))
                return "no such property";
            _Response.Property = new GSData((JsonObject)Property.DeepClone());
            return null;
        }
    }

    public class LogEventRequest : GSRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest SetEventKey(string _Key) => Set("eventKey", _Key);
        public LogEventRequest SetEventAttribute(string _Key, string _Value) => Set(_Key, _Value);
        public LogEventRequest SetEventAttribute(string _Key, long _Value) => Set(_Key, _Value);

        protected override string Answer(LogEventResponse _Response)
        {
            string Key = m_Attributes["eventKey"].ToString();
            m_Attributes.Remove("eventKey");
            JsonObject Player = GSServer.Player;
            JsonObject ScriptData = (JsonObject)(Player["ScriptData"] ??= new JsonObject());
            // No server script runs. USER_STATES_SET and USER_SLOTLIST_SET are written into the
            // player's data, and any other key gets the fixed answer stored under the Events
            // section.
            if (Key == "USER_STATES_SET")
            {
                JsonArray States = (JsonArray)(ScriptData["States"] ??= new JsonArray());
                JsonObject Entry = States.OfType<JsonObject>().FirstOrDefault(s => s["AppID"]?.ToString() == m_Attributes["AppID"].ToString());
                if (Entry == null)
                    States.Add(Entry = new JsonObject());
                foreach (KeyValuePair<string, JsonNode> Attribute in m_Attributes)
                    Entry[Attribute.Key] = Attribute.Value.DeepClone();

                JsonObject Leaderboards = GSServer.Section("Leaderboards");
                JsonArray Scores = (JsonArray)(Leaderboards["TOTAL_SCORE"] ??= new JsonArray());
                JsonObject Mine = Scores.OfType<JsonObject>().FirstOrDefault(e => e["UserId"]?.ToString() == Player["UserId"]?.ToString());
                if (Mine == null)
                    Scores.Add(Mine = new JsonObject { ["UserId"] = Player["UserId"]?.DeepClone(), ["UserName"] = Player["DisplayName"]?.DeepClone(), ["ExternalIds"] = Player["ExternalIds"]?.DeepClone() });
                Mine["Score"] = m_Attributes["Credits"].DeepClone();
            }
            else if (Key == "USER_SLOTLIST_SET")
                ScriptData["SlotList"] = m_Attributes["SlotList"].DeepClone();
            else if (GSServer.Section("Events")[Key] is JsonObject Answer)
                _Response.ScriptData = new GSData((JsonObject)Answer.DeepClone());
            else
                return "unknown event " + Key;
            return null;
        }
    }

    public class LeaderboardDataRequest : GSRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest SetLeaderboardShortCode(string _ShortCode) => Set("shortCode", _ShortCode);
        public LeaderboardDataRequest SetEntryCount(long _Count) => Set("entryCount", _Count);

        protected override string Answer(LeaderboardDataResponse _Response)
        {
            _Response.Data = Ranked(m_Attributes["shortCode"].ToString()).Take(m_Attributes["entryCount"].Deserialize<int>()).ToList();
            return null;
        }

        internal static List<LeaderboardData> Ranked(string _ShortCode) =>
            GSServer.Leaderboard(_ShortCode).Select((e, i) => { e["Rank"] = i + 1; return new LeaderboardData((JsonObject)e); }).ToList();
    }

    public class AroundMeLeaderboardRequest : GSRequest<AroundMeLeaderboardRequest, AroundMeLeaderboardResponse>
    {
        public AroundMeLeaderboardRequest SetLeaderboardShortCode(string _ShortCode) => Set("shortCode", _ShortCode);
        public AroundMeLeaderboardRequest SetEntryCount(long _Count) => Set("entryCount", _Count);

        protected override string Answer(AroundMeLeaderboardResponse _Response)
        {
            List<LeaderboardData> Ranked = LeaderboardDataRequest.Ranked(m_Attributes["shortCode"].ToString());
            int Mine = Ranked.FindIndex(e => e.UserId == GSServer.Player["UserId"]?.ToString());
            int Count = m_Attributes["entryCount"].Deserialize<int>();
            int First = Math.Max(0, Mine - Count);
            _Response.Data = Mine < 0 ? new List<LeaderboardData>() : Ranked.Skip(First).Take(Mine + Count + 1 - First).ToList();
            return null;
        }
    }
}
