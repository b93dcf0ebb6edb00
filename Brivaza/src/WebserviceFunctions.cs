/*
 * Every public method is a one-line wrapper that fixes the reply type and sends either a GET or a
 * form-encoded POST through Send. All of them share one static HttpClient. Send adds a bearer
 * token when one is given, throws on a non-success status, and reads the body into that type with
 * Newtonsoft.Json. The caller builds the whole URL; nothing here adds parameters, so each wrapper
 * differs only in its reply type and verb.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Brivaza
{
    /// <summary>
    /// The HTTP calls behind WebApi: each reads the reply into the class that WebApi names.
    /// </summary>
    public static class WebserviceFunctions
    {
        /// <summary>
        /// Shared by every call so connections are reused. Tokens go on each request message, never
        /// on the client, so calls running at the same time do not mix headers.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        static async Task<T> Get<T>(string url, string access_token)
        {
            // The request is disposed once the reply has been read.
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                return await Send<T>(request, access_token);
        }

        static async Task<T> Post<T>(string url, FormUrlEncodedContent content, string access_token)
        {
            // Disposing the request also disposes the content passed in, so a
            // FormUrlEncodedContent cannot be sent twice.
            using (var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = content })
                return await Send<T>(request, access_token);
        }

        static async Task<T> Send<T>(HttpRequestMessage request, string access_token)
        {
            // A null or empty token sends no Authorization header.
            if (!string.IsNullOrEmpty(access_token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
            // ConfigureAwait(false) lets reading and parsing continue off the caller's context.
            // Get and Post await without it, so their callers still resume on their own context.
            using (var response = await client.SendAsync(request).ConfigureAwait(false))
            {
                // A 4xx or 5xx status throws HttpRequestException, so callers get an exception,
                // not a reply object.
                response.EnsureSuccessStatusCode();
                // An empty body gives null. Keys the reply type does not declare are ignored, and
                // a body that does not fit the type throws.
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }

        /// <summary>
        /// Each GET wrapper names only the reply class; the endpoint is whatever URL the caller
        /// passes.
        /// </summary>
        public static Task<WebApiSchools> FetchSchool(string url, string access_token) => Get<WebApiSchools>(url, access_token);
        public static Task<WebApiLogin> VerifyLogin(string url, string access_token) => Get<WebApiLogin>(url, access_token);
        public static Task<WebApiExamCrystalReport> FetchExamCrystalReport(string url, string access_token) => Get<WebApiExamCrystalReport>(url, access_token);
        public static Task<WebApiFeeCollection> FetchFeeCollection(string url, string access_token) => Get<WebApiFeeCollection>(url, access_token);
        public static Task<WebApiFeeStructure> FetchFeeStructure(string url, string access_token) => Get<WebApiFeeStructure>(url, access_token);
        public static Task<WebApiNews> FetchNews(string url, string access_token) => Get<WebApiNews>(url, access_token);
        public static Task<WebApiClassDivisionDetails> FetchClassDivisionDetails(string url, string access_token) => Get<WebApiClassDivisionDetails>(url, access_token);
        public static Task<WebApiStudentRegularAttendance> FetchStudentRegularAttendanceFetch(string url, string access_token) => Get<WebApiStudentRegularAttendance>(url, access_token);
        public static Task<WebApiFeesDetailsOfStudents> FetchFeesDetailsOfStudents(string url, string access_token) => Get<WebApiFeesDetailsOfStudents>(url, access_token);
        public static Task<WebApiStudentCircular> FetchStudentCircular(string url, string access_token) => Get<WebApiStudentCircular>(url, access_token);
        public static Task<WebApiAssignmentOfStudents> FetchAssignmentOfStudents(string url, string access_token) => Get<WebApiAssignmentOfStudents>(url, access_token);
        public static Task<WebApiStaffParentChat> FetchStaffParentChat(string url, string access_token) => Get<WebApiStaffParentChat>(url, access_token);
        public static Task<WebApiExamSettings> FetchExamSettings(string url, string access_token) => Get<WebApiExamSettings>(url, access_token);
        public static Task<WebApiPTCStaffList> FetchPTCStaffList(string url, string access_token) => Get<WebApiPTCStaffList>(url, access_token);
        public static Task<WebApiOnlineClass> FetchOnlineClass(string url, string access_token) => Get<WebApiOnlineClass>(url, access_token);
        public static Task<WebApiSubjectChapter> FetchSubjectsAndChapters(string url, string access_token) => Get<WebApiSubjectChapter>(url, access_token);
        public static Task<WebApiElessonSession> FetchElessonSession(string url, string access_token) => Get<WebApiElessonSession>(url, access_token);
        public static Task<WebApiElesson> FetchElessonDetails(string url, string access_token) => Get<WebApiElesson>(url, access_token);
        public static Task<WebApiGoogleMeet> FetchGoogleMeetings(string url, string access_token) => Get<WebApiGoogleMeet>(url, access_token);
        /// <summary>
        /// Saving an answer is also sent as a GET, with its data in the URL the caller built.
        /// </summary>
        public static Task<WebApiSaveAnswer> SaveElessonAnswer(string url, string access_token) => Get<WebApiSaveAnswer>(url, access_token);

        /// <summary>
        /// Posting an online fee is read into the same type that the fee details fetch returns.
        /// </summary>
        public static Task<WebApiFeesDetailsOfStudents> AsyncPostOnlineFee(string url, FormUrlEncodedContent content, string access_token) => Post<WebApiFeesDetailsOfStudents>(url, content, access_token);
        public static Task<WebApiAssignmentSaveOfStudents> AsyncPostAssignmentStudent(string url, FormUrlEncodedContent content, string access_token) => Post<WebApiAssignmentSaveOfStudents>(url, content, access_token);
        public static Task<WebApiStaffParentChat> AsyncPostStaffParentChat(string url, FormUrlEncodedContent content, string access_token) => Post<WebApiStaffParentChat>(url, content, access_token);
        public static Task<WebApiPostPushNotification> AsyncPostPushNotificationDetails(string url, FormUrlEncodedContent content, string access_token) => Post<WebApiPostPushNotification>(url, content, access_token);
    }
}
