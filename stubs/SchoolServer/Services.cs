// Stand-in, part two: the school site (POST /api/FileUploadApp, GET /Uploads/...), the Cyvodor payment gateway
// (request page, signed status XML, pay call for tests, return address page) and the live-class server (BigBlueButton
// getMeetingInfo/getRecordings with SHA-1 checksum, room page at /). Data from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.FileProviders;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SchoolServer
{
    /// <summary>
    /// Responses carry only a few fields. A real BigBlueButton getMeetingInfo also returns fields
    /// such as createTime, voiceBridge and an attendees list, and a real getRecordings also returns
    /// fields such as state, metadata and the playback length.
    /// </summary>
    public static class Services
    {
        static string Hex(byte[] b) => Convert.ToHexString(b).ToLowerInvariant();
        static string Hmac512(string key, string data) => Hex(HMACSHA512.HashData(Encoding.UTF8.GetBytes(key ?? ""), Encoding.UTF8.GetBytes(data)));
        static IResult Html(string body, int status = 200) =>
            Results.Content("<html><body>" + body + "</body></html>", "text/html", Encoding.UTF8, status);
        static string E(object s) => WebUtility.HtmlEncode(s?.ToString() ?? "");

        public static void Map(WebApplication app, JObject db, string site)
        {
            IEnumerable<JObject> T(string table) => db[table].Children<JObject>();
            string uploads = Path.Combine(site, "Uploads");
            Directory.CreateDirectory(uploads);

            // School site: the multipart body holds the file and a urlencoded part (PathToSave, Extension, SchoolID).
            app.MapPost("/api/FileUploadApp", async (HttpContext c) =>
            {
                if (!MediaTypeHeaderValue.TryParse(c.Request.ContentType, out var type) || !type.Boundary.HasValue)
                    return Results.BadRequest("multipart body expected");
                var reader = new MultipartReader(HeaderUtilities.RemoveQuotes(type.Boundary).Value, c.Request.Body);
                var form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                byte[] file = null;
                string fileName = null;
                for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
                {
                    var body = new MemoryStream();
                    await section.Body.CopyToAsync(body);
                    ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var cd);
                    if (cd != null && (cd.FileName.HasValue || cd.FileNameStar.HasValue))
                    {
                        file = body.ToArray();
                        fileName = (cd.FileNameStar.HasValue ? cd.FileNameStar : HeaderUtilities.RemoveQuotes(cd.FileName)).Value.Trim('"', '\\');
                    }
                    else if (cd != null && cd.Name.HasValue)
                        form[HeaderUtilities.RemoveQuotes(cd.Name).Value.Trim('"', '\\')] = Encoding.UTF8.GetString(body.ToArray());
                    else if ((section.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                        foreach (var kv in QueryHelpers.ParseQuery(Encoding.UTF8.GetString(body.ToArray())))
                            form[kv.Key] = kv.Value.ToString();
                }
                string path = form.TryGetValue("PathToSave", out var p) && p != "" ? p : "/Uploads/";
                string dir = Path.GetFullPath(Path.Combine(site, path.TrimStart('/')));
                if (file == null || !path.StartsWith("/Uploads/", StringComparison.OrdinalIgnoreCase) || !dir.StartsWith(uploads))
                    return Results.BadRequest("a file and a PathToSave under /Uploads/ are required");
                string ext = form.TryGetValue("Extension", out var x) && x != "" ? x : Path.GetExtension(fileName ?? "");
                string name = Guid.NewGuid().ToString("N") + ext;
                Directory.CreateDirectory(dir);
                await File.WriteAllBytesAsync(Path.Combine(dir, name), file);
                return Results.Content(JsonConvert.SerializeObject(new[] { name }), "application/json");
            });
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(uploads), RequestPath = "/Uploads", ServeUnknownFileTypes = true });

            // Payment gateway.
            JObject Merchant(string login) => T("merchants").FirstOrDefault(m => (string)m["Login"] == login);
            app.MapGet("/cyvodor/epi/fts", (HttpContext c) =>
            {
                var q = c.Request.Query;
                string login = q["login"], pass = q["pass"], prodid = q["prodid"], txnid = q["txnid"], amt = q["amt"], signature = q["signature"];
                var m = Merchant(login);
                if (m == null || (string)m["Password"] != pass || (string)m["ProdId"] != prodid || string.IsNullOrEmpty(txnid)
                    || !string.Equals(signature, Hmac512((string)m["ReqHashKey"], login + pass + "NBFundTransfer" + prodid + txnid + amt + "INR"), StringComparison.OrdinalIgnoreCase))
                    return Html("<h1>Payment request refused</h1><p>Bad signature or unknown merchant.</p>", 400);
                JObject t;
                lock (db)
                {
                    t = T("transactions").FirstOrDefault(x => (string)x["TransactionId"] == txnid && (string)x["Login"] == login);
                    if (t == null)
                    {
                        t = new JObject
                        {
                            ["TransactionId"] = txnid, ["Login"] = login, ["Amount"] = amt, ["TxnDate"] = q["date"].ToString(),
                            ["AtomTxnId"] = (100000 + db["transactions"].Count() + 1).ToString(), ["Paid"] = false,
                            ["Customer"] = q["udf1"].ToString(), ["Email"] = q["udf2"].ToString(), ["Mobile"] = q["udf3"].ToString()
                        };
                        ((JArray)db["transactions"]).Add(t);
                    }
                }
                return Html("<h1>Cyvodor payment</h1><p>Transaction " + E(txnid) + " (gateway id " + E(t["AtomTxnId"]) + ")</p><p>Amount: INR " + E(t["Amount"]) +
                            "</p><p>Customer: " + E(t["Customer"]) + "</p><p>Status: " + ((bool)t["Paid"] ? "paid" : "not paid") +
                            "</p><p><a href=\"" + E(q["ru"]) + "\">Return to merchant</a></p>");
            });
            app.MapGet("/cyvodor/epi/fts/status", (HttpContext c) =>
            {
                var m = Merchant(c.Request.Query["login"].ToString());
                if (m == null)
                    return Results.BadRequest("unknown merchant");
                string txnid = c.Request.Query["txnid"];
                JObject t;
                lock (db)
                    t = T("transactions").FirstOrDefault(x => (string)x["TransactionId"] == txnid && (string)x["Login"] == (string)m["Login"]);
                string status = t == null ? "NOT FOUND" : (bool)t["Paid"] ? "SUCCESS" : "FAILED";
                string gatewayId = (string)t?["AtomTxnId"] ?? "", date = (string)t?["TxnDate"] ?? "";
                var xml = new XElement("CyvodorResponse", new XElement("Status", status), new XElement("TransactionId", txnid), new XElement("AtomTxnId", gatewayId),
                    new XElement("TxnDate", date), new XElement("Signature", Hmac512((string)m["ResHashKey"], status + txnid + gatewayId + date)));
                return Results.Content(xml.ToString(), "text/xml");
            });
            app.MapPost("/cyvodor/epi/fts/pay", (HttpContext c) =>
            {
                lock (db)
                {
                    string txnid = c.Request.Query["txnid"];
                    var t = T("transactions").FirstOrDefault(x => (string)x["TransactionId"] == txnid);
                    if (t == null)
                        return Results.NotFound("unknown transaction");
                    t["Paid"] = true;
                    return Results.Text("paid " + t["TransactionId"]);
                }
            });
            app.MapMethods("/mobilesdk/param", new[] { "GET", "POST" }, () => Html("<h1>Payment finished</h1><p>You can return to the app.</p>"));

            // Live-class server: checksum = SHA-1 of call name + query without checksum + shared secret.
            app.MapGet("/bigbluebutton/api/{call}", (string call, HttpContext c) =>
            {
                string query = string.Join("&", (c.Request.QueryString.Value ?? "").TrimStart('?').Split('&').Where(s => s != "" && !s.StartsWith("checksum=")));
                string secret = (string)db["liveClass"]["SharedSecret"];
                string meetingId = c.Request.Query["meetingID"];
                XElement Failed(string key, string message) =>
                    new XElement("response", new XElement("returncode", "FAILED"), new XElement("messageKey", key), new XElement("message", message));
                XElement r;
                lock (db)
                {
                    var rooms = T("onlineClasses").Where(o => (string)o["RoomID"] == meetingId || call == "getRecordings" && string.IsNullOrEmpty(meetingId)).ToList();
                    if (!string.Equals(c.Request.Query["checksum"].ToString(), Hex(SHA1.HashData(Encoding.UTF8.GetBytes(call + query + secret))), StringComparison.OrdinalIgnoreCase))
                        r = Failed("checksumError", "You did not pass the checksum security check");
                    else if (call == "getMeetingInfo")
                    {
                        var o = rooms.FirstOrDefault();
                        string pw = c.Request.Query["password"];
                        if (o == null)
                            r = Failed("notFound", "A meeting with that ID does not exist");
                        else if (!string.IsNullOrEmpty(pw) && pw != (string)o["AttendeePwd"] && pw != (string)o["ModeratorPwd"])
                            r = Failed("invalidPassword", "The supplied password is incorrect");
                        else
                            r = new XElement("response", new XElement("returncode", "SUCCESS"), new XElement("meetingID", (string)o["RoomID"]),
                                new XElement("meetingName", (string)o["RoomName"]), new XElement("running", ((bool)o["Running"]).ToString().ToLowerInvariant()),
                                new XElement("attendeePW", (string)o["AttendeePwd"]), new XElement("moderatorPW", (string)o["ModeratorPwd"]),
                                new XElement("participantCount", (string)o["ParticipantCount"]));
                    }
                    else if (call == "getRecordings")
                    {
                        var recs = rooms.SelectMany(o => o["Recordings"].Select(x => new XElement("recording",
                            new XElement("recordID", (string)x["recordID"]), new XElement("meetingID", (string)o["RoomID"]), new XElement("name", (string)x["name"]),
                            new XElement("published", ((bool)x["published"]).ToString().ToLowerInvariant()), new XElement("startTime", (string)x["startTime"]),
                            new XElement("endTime", (string)x["endTime"]),
                            new XElement("playback", new XElement("format", new XElement("type", "presentation"),
                                new XElement("url", c.Request.Scheme + "://" + c.Request.Host + "/playback/" + (string)x["recordID"])))))).ToList();
                        r = new XElement("response", new XElement("returncode", "SUCCESS"), new XElement("recordings", recs));
                        if (recs.Count == 0)
                            r.Add(new XElement("messageKey", "noRecordings"), new XElement("message", "There are no recordings for the meeting(s)."));
                    }
                    else
                        r = Failed("unsupportedRequest", "This request is not supported.");
                }
                return Results.Content(r.ToString(), "text/xml");
            });
            app.MapGet("/playback/{id}", (string id) =>
            {
                JToken rec;
                lock (db)
                    rec = T("onlineClasses").SelectMany(o => o["Recordings"]).FirstOrDefault(x => (string)x["recordID"] == id);
                return rec == null ? Html("<h1>No such recording</h1>", 404) : Html("<h1>Recording: " + E(rec["name"]) + "</h1>");
            });
            app.MapGet("/", (HttpContext c) =>
            {
                string firm = c.Request.Query["m"], room = c.Request.Query["mn"];
                JObject o, school;
                lock (db)
                {
                    o = T("onlineClasses").FirstOrDefault(x => (string)x["RoomID"] == room);
                    school = T("schools").FirstOrDefault(x => string.Equals((string)x["FirmCode"], firm, StringComparison.OrdinalIgnoreCase));
                }
                if (o == null)
                    return Html("<h1>Live class</h1><p>No room " + E(room) + ".</p>", 404);
                return Html("<h1>" + E(o["RoomName"]) + "</h1><p>" + E(school?["SchoolName"]) + "</p><p>" + E(o["SubjectName"]) + " with " + E(o["StaffName"]) +
                            "</p><p>Guest: " + E(c.Request.Query["n"]) + "</p><p>" + ((bool)o["Running"] ? "The class is live." : "The class has not started.") + "</p>");
            });
        }
    }

    /// <summary>A plain one-page PDF (Helvetica, one text line a row), written by hand.</summary>
    public static class Pdf
    {
        public static byte[] Make(IEnumerable<string> lines)
        {
            var text = new StringBuilder("BT /F1 12 Tf 50 790 Td 16 TL\n");
            foreach (var l in lines)
                text.Append('(').Append(new string(l.Select(ch => ch < 32 || ch > 126 ? '?' : ch).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            text.Append("ET");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets)
                pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
