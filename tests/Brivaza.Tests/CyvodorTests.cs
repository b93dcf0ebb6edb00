/*
 * Builds a payment with fixed fields, asks it for its request address and splits the query into
 * key and value pairs. It then checks the order of the parameters, their escaping, the base64
 * client code, and the signature, which must be the lowercase hex HMAC-SHA512 of the joined fields
 * keyed with ReqHashKey.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Cyvodor.model;
using Xunit;

namespace Brivaza.Tests
{
    public class CyvodorTests
    {
        /// <summary>
        /// UDF2 is empty and UDF3 is never set, and the expected key list below has neither, so the
        /// request must leave empty user fields out.
        /// </summary>
        static Cyvodor.model.Cyvodor NewPayment(CyvodorConfig config) => new Cyvodor.model.Cyvodor(config)
        {
            Amount = "1500.50",
            TransactionId = "T 1&2",
            TransactionDate = "14/12/2026 10:30:00",
            UDF1 = "Test Name",
            UDF2 = "",
            UDF4 = "a/b c",
        };

        [Fact]
        public void RequestAddressListsEscapedParametersInOrderAndSignsThem()
        {
            var config = new CyvodorConfig { Login = "L1", Password = "p@ss", ProdId = "NSE", ReqHashKey = "KEY123" };
            string url = NewPayment(config).processPayment();

            Assert.StartsWith(config.GetUrl() + "?", url);
            // Splitting on '&' and '=' works only because values arrive escaped: the transaction
            // id "T 1&2" holds an '&' of its own and would otherwise split into a broken pair.
            var pairs = url.Substring(url.IndexOf('?') + 1).Split('&').Select(p => p.Split('=')).ToList();
            Assert.Equal(new[] { "login", "pass", "prodid", "amt", "ttype", "txncurr", "txnscamt", "clientcode", "txnid", "date", "custacc", "ru", "udf1", "udf4", "signature" },
                pairs.Select(p => p[0]));
            string Value(string key) => Uri.UnescapeDataString(pairs.Single(p => p[0] == key)[1]);
            Assert.Equal("p%40ss", pairs[1][1]);
            Assert.Equal("T 1&2", Value("txnid"));
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("T 1&2")), Value("clientcode"));
            Assert.Equal("14/12/2026 10:30:00", Value("custacc"));
            Assert.Equal("a/b c", Value("udf4"));
            Assert.Equal(config.GetRu(), Value("ru"));

            // The signed text joins login, password, a fixed transfer type, prodid, transaction
            // id, amount and currency, all unescaped and with no separators.
            byte[] expected = new HMACSHA512(Encoding.UTF8.GetBytes("KEY123"))
                .ComputeHash(Encoding.UTF8.GetBytes("L1p@ssNBFundTransferNSET 1&21500.50INR"));
            Assert.Equal(Convert.ToHexString(expected).ToLower(), Value("signature"));
        }
    }
}
