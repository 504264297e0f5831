// Stand-in for the sync server (GcSyncServiceLite): its data, loaded from the JSON data file beside it, and what
// the app sends (devices, sync history, survey responses, photos, application files, visit decisions), kept in
// memory; Serve answers the 21 endpoints of Reach.ElvoVia/src/Services/RestApi.cs from them. JSON property
// names are the app's C# property names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyncServer
{
    public class SyncState
    {
        const int VisitAccepted = 1, VisitAwaitingDecision = 0, VisitDeclined = -1;

        readonly string _FilesPath;

        public SyncState(string dataFile)
        {
            using (var reader = new JsonTextReader(File.OpenText(dataFile)) { DateParseHandling = DateParseHandling.DateTime })
            {
                Data = JObject.Load(reader);
            }
            _FilesPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "files");
            foreach (var user in Users)
            {
                // Older users have no salt; the app then compares the plain password with PasswordHash.
                var salt = (string)user["Salt"];
                user["PasswordHash"] = string.IsNullOrEmpty(salt) ? user["Password"] : HashPassword((string)user["Password"], salt);
            }
        }

        public JObject Data { get; private set; }
        /// <summary>Called with each request's resource before it is served (a test watches or holds a sync with it).</summary>
        public Action<string> Received { get; set; }
        public List<JObject> Devices { get; } = new List<JObject>();
        public List<JObject> SyncHistories { get; } = new List<JObject>();
        public List<JObject> SurveyResponses { get; } = new List<JObject>();
        public List<JObject> Photos { get; } = new List<JObject>();
        public List<JObject> ApplicationFiles { get; } = new List<JObject>();
        public List<(int UserId, int CallfileVisitId)> Accepted { get; } = new List<(int, int)>();
        public HashSet<(int UserId, int CallfileVisitId)> Declined { get; } = new HashSet<(int, int)>();

        public IEnumerable<JObject> Users { get { return Data["Users"].Children<JObject>(); } }
        public IEnumerable<JObject> Campaigns { get { return Data["Campaigns"].Children<JObject>(); } }
        public IEnumerable<JObject> Callfiles { get { return Data["Callfiles"].Children<JObject>(); } }
        public IEnumerable<JObject> Outlets { get { return Data["Outlets"].Children<JObject>(); } }
        public IEnumerable<JObject> Surveys { get { return Data["Surveys"].Children<JObject>(); } }

        public JObject User(string email)
        {
            return Users.FirstOrDefault(u => string.Equals((string)u["Email"], email, StringComparison.OrdinalIgnoreCase));
        }

        public JObject Visit(int callfileVisitId)
        {
            return ById(Callfiles.SelectMany(Visits), callfileVisitId);
        }

        /// <summary>The app's SecureHasher: Base64(PBKDF2-HMAC-SHA256(UTF-8 password, UTF-8 salt, 10000, 32 bytes)).</summary>
        public static string HashPassword(string password, string salt)
        {
            return Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(salt), 10000, HashAlgorithmName.SHA256, 32));
        }

        /// <summary>Basic authentication: the secret is the plain password (first login) or the stored hash.</summary>
        public JObject Authenticate(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
            string pair;
            try { pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())); }
            catch (FormatException) { return null; }
            var colon = pair.IndexOf(':');
            var user = colon < 0 ? null : User(pair.Substring(0, colon));
            var secret = colon < 0 ? null : pair.Substring(colon + 1);
            return user != null && (secret == (string)user["Password"] || secret == (string)user["PasswordHash"]) ? user : null;
        }

        /// <summary>The bytes of the update package named in the application detail, or null for any other name.</summary>
        public byte[] UpdatePackage(string fileName)
        {
            return fileName == (string)Data["ApplicationDetail"]["SetupFile"] ? File.ReadAllBytes(Path.Combine(_FilesPath, fileName)) : null;
        }

        /// <summary>
        /// Answers one endpoint: a token is sent as JSON with 200, null as 204. Bad input throws
        /// ArgumentException or FormatException (400), an unknown resource KeyNotFoundException (404).
        /// </summary>
        public JToken Serve(string resource, JObject user, IQueryCollection query, JToken body, string baseUrl)
        {
            var userId = user == null ? 0 : (int)user["Id"];
            DateTime since = Since(query);
            JObject visit, history;
            switch (resource)
            {
                case "Login":
                    var login = Copy(user, "UserId");
                    login.Remove("Password");
                    return login;
                case "ApplicationDetail":
                    var detail = Data["ApplicationDetail"];
                    return new JObject { ["ApplicationVersion"] = detail["ApplicationVersion"], ["MandatoryInstall"] = detail["MandatoryInstall"],
                        ["PublicApplicationSetupUrl"] = baseUrl + "/Downloads/" + detail["SetupFile"] };
                case "VersionInformation":
                    return Data["VersionInformation"];
                case "SyncDownSummary":
                    var includeInactive = bool.TryParse(query["includeInactiveCampaignsAndCallfiles"], out var flag) && flag;
                    return new JObject { ["CallFilesNeedingSync"] = new JArray(UserCallfiles(userId, includeInactive).Where(c => Updated(c) > since).Select(c =>
                        new JObject { ["CallfileId"] = c["Id"], ["NumberOfVisits"] = Visits(c).Count(v => (int)v["UserId"] == userId) })) };
                case "Callfiles":
                    var callfile = ById(Callfiles, Int(query, "callfileId"));
                    if (callfile == null) return null;
                    var callfileCopy = Copy(callfile, "CallfileId");
                    callfileCopy["CallfileVisitCollection"] = new JArray(Visits(callfile).Where(v => (int)v["UserId"] == userId));
                    callfileCopy["CampaignFullName"] = ById(Campaigns, (int)callfile["CampaignId"])?["FullName"];
                    callfileCopy["Survey"] = ById(Surveys, (int?)callfile["SurveyId"] ?? 0);
                    return callfileCopy;
                case "SyncDownCampaignSummary":
                    var campaignIds = UserCallfiles(userId, true).Select(c => (int)c["CampaignId"]).ToList();
                    return new JObject { ["IsDeleted"] = false, ["SyncDownCampaigns"] = new JArray(Campaigns.Where(c => campaignIds.Contains((int)c["Id"]) && Updated(c) > since)
                        .Select(c => new JObject { ["CampaignId"] = c["Id"], ["IsDeleted"] = c["IsDeleted"] ?? false })) };
                case "Campaigns":
                    var campaign = ById(Campaigns, Int(query, "campaignId"));
                    if (campaign == null) return null;
                    var campaignCopy = Copy(campaign, "CampaignId");
                    var brief = (string)campaign["BriefPDF"];
                    // BriefContent is a List<byte> in the app, so it goes as an array of numbers.
                    campaignCopy["BriefContent"] = string.IsNullOrEmpty(brief) ? null : new JArray(File.ReadAllBytes(Path.Combine(_FilesPath, brief)).Select(b => (int)b));
                    return campaignCopy;
                case "SyncDownOutletSummary":
                    var outletIds = UserCallfiles(userId, true).SelectMany(Visits).Where(v => (int)v["UserId"] == userId).Select(v => (int)v["OutletId"]).ToList();
                    return new JObject { ["SyncDownOutlets"] = new JArray(Outlets.Where(o => outletIds.Contains((int)o["Id"]) && Updated(o) > since)
                        .Select(o => new JObject { ["OutletId"] = o["Id"] })) };
                case "Outlets":
                    var outlet = ById(Outlets, Int(query, "outletId"));
                    if (outlet == null) return null;
                    var outletCopy = Copy(outlet, "OutletId");
                    // Only the groups of the companies the device holds campaigns for; no companies, no filter.
                    var companyIds = ((string)query["companyIds"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                    if (companyIds.Count > 0)
                        outletCopy["OutletGroupCollection"] = new JArray(outlet["OutletGroupCollection"].Where(g => companyIds.Contains((int)g["CompanyId"])));
                    return outletCopy;
                case "UnassignedVisits":
                    var campaignId = Int(query, "campaignId");
                    var searchText = ((string)query["searchText"] ?? "").Trim();
                    return new JArray(Unassigned(userId).Where(v => (int)CallfileOf(v)["CampaignId"] == campaignId && Matches(ById(Outlets, (int)v["OutletId"]), searchText)));
                case "CampaignsWithUnassignedVisits":
                    var offered = Unassigned(userId).Select(v => (int)CallfileOf(v)["CampaignId"]).ToList();
                    return new JArray(Campaigns.Where(c => offered.Contains((int)c["Id"])).Select(c => Copy(c, "CampaignId")));
                case "GetDatabaseForSupport":
                    // The database to put back is the last one this user's device uploaded.
                    if (Int(query, "userId") != userId) throw new ArgumentException("userId is not the signed-in user");
                    var files = ApplicationFiles.LastOrDefault(f => (int?)f["UserId"] == userId && !string.IsNullOrEmpty((string)f["DbContent"]));
                    return files == null ? null : new JObject { ["UserId"] = userId, ["DbContent"] = files["DbContent"], ["LogFiles"] = new JArray() };
                case "Photos":
                    var photo = ForVisit(body);
                    Photos.RemoveAll(p => (string)p["ImageId"] != null && (string)p["ImageId"] == (string)photo["ImageId"]);
                    Photos.Add(photo);
                    return true;
                case "SurveyResponses":
                    SurveyResponses.Add(ForVisit(body));
                    return true;
                case "PostApplicationFiles":
                    ApplicationFiles.Add(Object(body));
                    if (user != null) user["SupportRequestForDbAndLogs"] = false;
                    return true;
                case "Devices":
                    var device = Object(body);
                    var known = Devices.FirstOrDefault(d => (string)d["Identifier"] == (string)device["Identifier"]);
                    device["DeviceId"] = known != null ? (int)known["DeviceId"] : Devices.Count + 1;
                    Devices.Remove(known);
                    Devices.Add(device);
                    history = new JObject { ["Id"] = SyncHistories.Count + 1, ["DeviceId"] = device["DeviceId"], ["UserId"] = userId,
                        ["StartDateTime"] = DateTime.Now, ["EndDateTime"] = null, ["Uploads"] = 0, ["Photos"] = 0 };
                    SyncHistories.Add(history);
                    return history["Id"];
                case "SetSyncDeviceHistoryEndDate":
                    History((int)body, userId)["EndDateTime"] = DateTime.Now;
                    return true;
                case "UpdateSyncDeviceHistoryUploadCount":
                    var summary = Object(body);
                    history = History((int)summary["DeviceSyncHistoryId"], userId);
                    history["Uploads"] = summary["Uploads"];
                    history["Photos"] = summary["Photos"];
                    return true;
                case "AcceptVisit":
                    // An unassigned visit, or one offered to this user and not yet accepted; anything else is 204.
                    visit = Visit((int)body);
                    if (visit == null || (bool)visit["IsDeleted"] || !((int)visit["UserId"] == 0 || (int)visit["UserId"] == userId && (int)visit["UserAcceptedVisit"] != VisitAccepted)) return null;
                    visit["UserId"] = userId;
                    Decide(visit, VisitAccepted, userId);
                    Accepted.Add((userId, (int)visit["Id"]));
                    Declined.Remove((userId, (int)visit["Id"]));
                    return true;
                case "DeclineVisit":
                    // An offered visit is marked declined; an unassigned one is no longer offered to this user.
                    visit = Visit((int)body);
                    if (visit == null || (bool)visit["IsDeleted"]) return null;
                    if ((int)visit["UserId"] == userId && (int)visit["UserAcceptedVisit"] == VisitAwaitingDecision) Decide(visit, VisitDeclined, userId);
                    else if ((int)visit["UserId"] != 0 || Declined.Contains((userId, (int)visit["Id"]))) return null;
                    Declined.Add((userId, (int)visit["Id"]));
                    return true;
                case "FlagSupportTaskCompleted":
                    var supportType = (int)body;
                    var flagName = supportType == 1 ? "SupportRequestForDbAndLogs" : supportType == 2 ? "SupportRequestForOverridingDb" : throw new ArgumentException("Unknown support type " + supportType);
                    if (!(bool)user[flagName]) return null;
                    user[flagName] = false;
                    return true;
                default:
                    throw new KeyNotFoundException(resource);
            }
        }

        /// <summary>Callfiles with visits for the user, whose callfile and campaign are open (or inactive, when asked).</summary>
        IEnumerable<JObject> UserCallfiles(int userId, bool includeInactive)
        {
            return Callfiles.Where(c => IsOpen(c["CallfileStatusId"], includeInactive) && IsOpen(ById(Campaigns, (int)c["CampaignId"])?["CampaignStatusId"], includeInactive)
                && Visits(c).Any(v => (int)v["UserId"] == userId));
        }

        static bool IsOpen(JToken status, bool includeInactive)
        {
            return (int?)status == 1 || includeInactive && (int?)status == 2;
        }

        IEnumerable<JObject> Unassigned(int userId)
        {
            return UserCallfiles(0, false).SelectMany(Visits).Where(v => (int)v["UserId"] == 0 && !(bool)v["IsDeleted"] && !Declined.Contains((userId, (int)v["Id"])));
        }

        static bool Matches(JObject outlet, string searchText)
        {
            if (searchText.Length == 0) return true;
            if (outlet == null) return false;
            var address = outlet["OutletAddress"] ?? new JObject();
            var texts = new[] { (string)outlet["FullName"], (string)outlet["ChainRefExternal"], (string)address["NumberAndStreet"], (string)address["Town"],
                (string)address["Postcode1"] + " " + (string)address["Postcode2"] };
            return texts.Any(t => t != null && t.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        void Decide(JObject visit, int acceptance, int userId)
        {
            // The visit and its callfile count as changed, so the next SyncDownSummary sends the callfile again.
            visit["UserAcceptedVisit"] = acceptance;
            visit["UpdatedUserId"] = userId;
            visit["UpdatedDateTime"] = CallfileOf(visit)["UpdatedDateTime"] = DateTime.Now;
        }

        JObject ForVisit(JToken body)
        {
            var item = Object(body);
            if (Visit((int)item["CallfileVisitId"]) == null) throw new ArgumentException("Unknown callfile visit " + item["CallfileVisitId"]);
            return item;
        }

        JObject History(int id, int userId)
        {
            var history = ById(SyncHistories, id);
            if (history == null || (int)history["UserId"] != userId) throw new ArgumentException("Unknown sync history " + id);
            return history;
        }

        JObject CallfileOf(JObject visit)
        {
            return ById(Callfiles, (int)visit["CallfileId"]);
        }

        static IEnumerable<JObject> Visits(JObject callfile)
        {
            return callfile["CallfileVisitCollection"].Children<JObject>();
        }

        static JObject ById(IEnumerable<JObject> items, int id)
        {
            return items.FirstOrDefault(i => (int)i["Id"] == id);
        }

        static JObject Copy(JObject source, string idAlias)
        {
            var copy = (JObject)source.DeepClone();
            copy[idAlias] = source["Id"];
            return copy;
        }

        static JObject Object(JToken body)
        {
            return body as JObject ?? throw new ArgumentException("A JSON object body is required");
        }

        static DateTime Since(IQueryCollection query)
        {
            return DateTime.TryParse(query["lastSyncDownTime"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var since) ? since : DateTime.MinValue;
        }

        static DateTime Updated(JObject item)
        {
            return (DateTime?)item["UpdatedDateTime"] ?? DateTime.MinValue;
        }

        static int Int(IQueryCollection query, string name)
        {
            return int.Parse((string)query[name], CultureInfo.InvariantCulture);
        }
    }
}
