/*
 * Produces a payment address whose query carries merchant credentials, transaction fields and an
 * HMAC signature, and checks a status answer for the same transaction. processPayment calls
 * populateParams, which fills a dictionary and signs a fixed subset of its values with ReqHashKey
 * through GenerateSignature, and then escapes the dictionary into the query string.
 * ValidateResponse fetches XML from the mode's address, reads four elements through GetElement and
 * recomputes the signature with ResHashKey. Both paths read the shared config and the
 * TransactionId property, so both must be set before either call.
 */
using PCLCrypto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;

namespace Cyvodor.model
{
    /// <summary>
    /// Builds the signed payment request address from a config and per-transaction fields, and
    /// reads the gateway's signed answer for the transaction.
    /// </summary>
    public class Cyvodor
    {
        /// <summary>
        /// Read on every call rather than copied, so changes made to the config after construction
        /// take effect.
        /// </summary>
        CyvodorConfig config;
        public Cyvodor(CyvodorConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// Sent as "amt" and, like TransactionId, part of the signed values.
        /// </summary>
        public String Amount { get; set; }

        public String TransactionId { get; set; }

        /// <summary>
        /// Sent under both the "date" and "custacc" keys.
        /// </summary>
        public String TransactionDate { get; set; }

        /// <summary>
        /// Each UDF value is sent only when it is non-null and non-empty, and none is signed.
        /// </summary>
        public String UDF1 { get; set; }
        public String UDF2 { get; set; }
        public String UDF3 { get; set; }
        public String UDF4 { get; set; }
        public String UDF5 { get; set; }

        public String processPayment()
        {
            String uri = config.GetUrl();

            uri += "?";

            Dictionary<String, String> data = populateParams();

            // i counts entries so "&" goes only between pairs, for example three entries give
            // "a=1&b=2&c=3".
            int i = 0;
            foreach(KeyValuePair<String, String> entry in data) {
                if (i != 0)
                {
                    uri += "&";
                }
                // Keys and values are percent-escaped, so a space becomes "%20"; a null value such
                // as an unset Amount gives "amt=".
                uri += Uri.EscapeDataString(entry.Key) + "=" + Uri.EscapeDataString(entry.Value ?? "");
                i++;
            }

            return uri;
        }

        private Dictionary<String, String> populateParams()
        {
            Dictionary<String, String> data = new Dictionary<string, string>();

            // Dictionary.Add throws on a repeated key, so each key must be added only once.
            data.Add("login", config.Login);
            data.Add("pass", config.Password);
            data.Add("prodid", config.ProdId);
            data.Add("amt", Amount);
            data.Add("ttype", "NBFundTransfer");
            data.Add("txncurr", "INR");
            data.Add("txnscamt", "0");

            // A null TransactionId makes GetBytes throw; for "42" the bytes 0x34 0x32 encode as
            // "NDI=".
            byte[] buffer = Encoding.UTF8.GetBytes(TransactionId);


            data.Add("clientcode", Convert.ToBase64String(buffer));
            data.Add("txnid", TransactionId);
            data.Add("date", TransactionDate);
            data.Add("custacc", TransactionDate);

            // Return address chosen by config.Mode.
            data.Add("ru", config.GetRu());

            if (UDF1 != null && !UDF1.Equals("")) {
                data.Add("udf1", UDF1);
            }

            if (UDF2 != null && !UDF2.Equals(""))
            {
                data.Add("udf2", UDF2);
            }

            if (UDF3 != null && !UDF3.Equals(""))
            {
                data.Add("udf3", UDF3);
            }

            if (UDF4 != null && !UDF4.Equals(""))
            {
                data.Add("udf4", UDF4);
            }

            if (UDF5 != null && !UDF5.Equals(""))
            {
                data.Add("udf5", UDF5);
            }


            // The signed order (login, pass, ttype, prodid, txnid, amt, txncurr) differs from the
            // query order and has no separators, so reordering changes the signature.
            String[] p = {config.Login, config.Password, "NBFundTransfer", config.ProdId, TransactionId, Amount, "INR"};
            String signature = GenerateSignature(p, config.ReqHashKey);

            // Added last, so the signature ends the query string.
            data.Add("signature", signature);

            return data;
        }

        /// <summary>
        /// HMAC-SHA512 keyed with the given key; null parts add nothing. Output is 128 lowercase
        /// hex characters, for example byte 0xAB gives "ab".
        /// </summary>
        private String GenerateSignature(String[] p, string key)
        {
            String inputString = "";
            for (int i = 0; i < p.Length; i++)
            {
                inputString += p[i];
            }

            byte[] inputBytes = UTF8Encoding.UTF8.GetBytes(inputString);
            // A null key makes GetBytes throw, so ReqHashKey or ResHashKey must be set before
            // signing.
            byte[] keyBytes = UTF8Encoding.UTF8.GetBytes(key);
            var algorithm = WinRTCrypto.MacAlgorithmProvider.OpenAlgorithm(MacAlgorithm.HmacSha512);
            var hash = algorithm.CreateHash(keyBytes);
            hash.Append(inputBytes);
            byte[] result = hash.GetValueAndReset();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
                sb.Append(result[i].ToString("X2"));

            // "X2" pads each byte to two uppercase digits, so 0x0A gives "0A", then "0a" after
            // lowering.
            return sb.ToString().ToLower();
        }

        /// <summary>
        /// Asks the gateway at the address for config.Mode for this transaction's result. The answer
        /// is XML signed with the response key over status, transaction id, gateway id and date;
        /// a wrong signature gives the status "SIGNATURE MISMATCH", no answer "NO RESPONSE".
        /// </summary>
        public CyvodorResponse ValidateResponse()
        {
            // Set before the request so that failed checks still name the transaction.
            CyvodorResponse response = new CyvodorResponse();
            response.TransactionId = TransactionId;
            XDocument doc;
            try
            {
                String uri = config.GetUrl() + "/status?login=" + Uri.EscapeDataString(config.Login ?? "") + "&txnid=" + Uri.EscapeDataString(TransactionId ?? "");
                using (HttpClient client = new HttpClient())
                {
                    // Blocks on the async call; network errors, non-success HTTP status and
                    // malformed XML all fall into the catch below.
                    doc = XDocument.Parse(client.GetStringAsync(uri).GetAwaiter().GetResult());
                }
            }
            catch (Exception)
            {
                response.Status = "NO RESPONSE";
                return response;
            }

            // A missing element yields null through ?. rather than throwing.
            String status = GetElement(doc, "Status")?.Value;
            String txnId = GetElement(doc, "TransactionId")?.Value;
            String gatewayTxnId = GetElement(doc, "AtomTxnId")?.Value;
            String txnDate = GetElement(doc, "TxnDate")?.Value;
            String[] p = { status, txnId, gatewayTxnId, txnDate };
            // Both comparisons are ordinal and case-sensitive, so an uppercase hex signature or a
            // missing Signature element fails; a mismatched echoed txnId fails even with a valid
            // signature.
            if (txnId != TransactionId || GetElement(doc, "Signature")?.Value != GenerateSignature(p, config.ResHashKey))
            {
                response.Status = "SIGNATURE MISMATCH";
                return response;
            }
            // Reached only after both checks pass, so gateway fields are copied only from a
            // verified answer.
            response.Status = status;
            response.AtomTxnId = gatewayTxnId;
            response.TxnDate = txnDate;
            return response;
        }

        /// <summary>
        /// Returns the first element in document order whose local name matches, ignoring
        /// namespaces, or null when none matches.
        /// </summary>
        private XElement GetElement(XDocument doc, string elementName)
        {
            foreach (XNode node in doc.DescendantNodes())
            {
                if (node is XElement element)
                {
                    if (element.Name.LocalName.Equals(elementName))
                        return element;
                }
            }
            return null;
        }
    }
}
