/*
 * Sends signed GET requests to the live-class server's XML API and reads two kinds of reply:
 * meeting info, reduced to its return code, and recordings, reduced to their IDs. Both public
 * calls build an escaped query string and pass it to Call. Call signs that string, sends it and
 * parses the reply, so the query is never changed after it is hashed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Brivaza
{
    /// <summary>
    /// Holds only the returncode element of a getMeetingInfo reply; nothing else in that reply is
    /// read.
    /// </summary>
    public class MeetingInfoResponse
    {
        public string ReturnCode { get; set; }
    }

    public class Recording
    {
        public string RecordID { get; set; }
    }

    /// <summary>
    /// Synchronous calls to the live-class server's API. Each call is signed with the SHA-1 of the
    /// call name, its query and the shared secret.
    /// </summary>
    public class BigBlueButton
    {
        /// <summary>
        /// One client serves every instance, so all calls share its connections.
        /// </summary>
        static readonly HttpClient client = new HttpClient();
        readonly string apiUrl;
        readonly string sharedSecret;

        public BigBlueButton(string apiUrl, string sharedSecret)
        {
            this.apiUrl = apiUrl;
            this.sharedSecret = sharedSecret;
        }

        public MeetingInfoResponse GetMeetingInfo(string meetingID, string password)
        {
            // A null ID or password is sent as an empty value. Escaping is done before signing, so
            // the checksum covers the exact text that goes on the wire.
            XDocument doc = Call("getMeetingInfo", "meetingID=" + Uri.EscapeDataString(meetingID ?? "") + "&password=" + Uri.EscapeDataString(password ?? ""));
            // A reply with no returncode element gives a null ReturnCode, not an exception.
            return new MeetingInfoResponse { ReturnCode = (string)doc.Root.Element("returncode") };
        }

        public List<Recording> GetRecordings(string meetingID)
        {
            XDocument doc = Call("getRecordings", "meetingID=" + Uri.EscapeDataString(meetingID ?? ""));
            // Takes every recording element at any depth, in document order; a reply with none
            // gives an empty list.
            return doc.Descendants("recording").Select(r => new Recording { RecordID = (string)r.Element("recordID") }).ToList();
        }

        XDocument Call(string callName, string query)
        {
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(callName + query + sharedSecret));
            // The digest is appended as lowercase hex in the last parameter, after the query it
            // covers.
            string url = apiUrl + "/" + callName + "?" + query + "&checksum=" + Convert.ToHexString(hash).ToLower();
            // Blocks the calling thread until the reply arrives; a non-success status or a body
            // that is not XML throws to the caller.
            return XDocument.Parse(client.GetStringAsync(url).GetAwaiter().GetResult());
        }
    }
}
