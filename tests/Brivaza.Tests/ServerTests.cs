/*
 * Tests run the app's own helpers against a locally started server. The constructor prepares each
 * test. One test posts a staff–parent chat message and reads it back through the local database.
 * The other opens a gateway payment, marks it paid through the server, and checks the validated
 * status before and after.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Cyvodor.model;
using Xunit;

namespace Brivaza.Tests
{
    /// <summary>
    /// The app's own calls against the server stand-in.
    /// </summary>
    public class ServerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the server start and entity name setup run
        /// before every test.
        /// </summary>
        public ServerTests()
        {
            Server.Start();
            // As MainPage does once the school is found.
            SessionHelpers.CurrentEntityName = "demo";
        }

        [Fact]
        public async Task PostedChatMessageIsReadBack()
        {
            Assert.True(await GlobalFunctions.School("demo"));
            Assert.True(await GlobalFunctions.Login("parent1", "pass123"));
            var sent = await WebApi.SaveStaffParentChat("101", "Is there a test on Monday?", "5", "1", "2", "ST1", true, "");
            Assert.True(await GlobalFunctions.SaveStaffParentChats(sent));

            // Fetching the chats stores them in App.Database, which the following queries read.
            Assert.True(await GlobalFunctions.StaffParentChats("2", "101", "5", "1"));
            var master = (await App.Database.GetStaffParentChatMasterAllAsync()).Single(m => m.StaffID == "ST1");
            var messages = await App.Database.GetStaffParentChatDetailsByMessageIdAsync(master.MessegeID);
            Assert.Single(messages, m => m.Message == "Is there a test on Monday?");
            // Every detail row must link to its master through the master's local Id.
            Assert.All(messages, m => Assert.Equal(master.Id, m.StaffParentChatMasterId));
        }

        [Fact]
        public async Task GatewayAnswersNotPaidUntilTheTransactionIsPaid()
        {
            var config = new CyvodorConfig { Login = "<LOGIN>", Password = "<PASSWORD>", ProdId = "NSE", ReqHashKey = "<REQUEST_HASH_KEY>", ResHashKey = "<RESPONSE_HASH_KEY>" };
            var payment = new Cyvodor.model.Cyvodor(config) { Amount = "100", TransactionId = "T" + System.Guid.NewGuid().ToString("N"), TransactionDate = "14/12/2026 10:00:00" };
            using var client = new HttpClient();
            (await client.GetAsync(payment.processPayment())).EnsureSuccessStatusCode();

            // Until the transaction is paid, validation reports FAILED.
            Assert.Equal("FAILED", payment.ValidateResponse().Status);
            (await client.PostAsync(Server.Url + "/cyvodor/epi/fts/pay?txnid=" + payment.TransactionId, null)).EnsureSuccessStatusCode();
            // After the pay endpoint runs, the same payment validates as SUCCESS with its original
            // date and a gateway transaction id.
            CyvodorResponse paid = payment.ValidateResponse();
            Assert.Equal("SUCCESS", paid.Status);
            Assert.Equal("14/12/2026 10:00:00", paid.TxnDate);
            Assert.False(string.IsNullOrEmpty(paid.AtomTxnId));

            // With a different response hash key, the signature check fails.
            config.ResHashKey = "another key";
            Assert.Equal("SIGNATURE MISMATCH", payment.ValidateResponse().Status);
        }
    }
}
