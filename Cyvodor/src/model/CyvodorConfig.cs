/*
 * Holds merchant credentials, signing keys and a mode that selects between two fixed sets of
 * gateway addresses. The addresses are computed once, when the class is first used, through At, so
 * the environment setting is read then and later changes to it are not seen.
 */
using System;

namespace Cyvodor.model
{
    public class CyvodorConfig
    {
        /// <summary>
        /// Any Mode other than these two falls back to the UAT addresses in GetRu and GetUrl.
        /// </summary>
        public static int MODE_UAT = 0;
        public static int MODE_LIVE = 1;

        static string RU_MODE_UAT = At("https://cyvodoruat.melvevex.in/mobilesdk/param");
        static string RU_MODE_LIVE = At("https://cyvodor.melvevex.in/mobilesdk/param");

        static string URL_MODE_UAT = At("https://cyvodoruat.melvevex.in/cyvodor/epi/fts");
        static string URL_MODE_LIVE = At("https://payment.melvevex.in/cyvodor/epi/fts");
        /// <summary>
        /// The CYVODOR_GATEWAY_URL setting, when set, takes the place of an address's scheme and host.
        /// </summary>
        static string At(string url)
        {
            string gateway = Environment.GetEnvironmentVariable("CYVODOR_GATEWAY_URL");
            return string.IsNullOrEmpty(gateway) ? url : gateway.TrimEnd('/') + new Uri(url).AbsolutePath;
        }

        public CyvodorConfig()
        {

        }

        /// <summary>
        /// Defaults to 0, so a new config uses the UAT addresses.
        /// </summary>
        public int Mode { get; set; }

        public String Login { get; set; }
        public string Password { get; set; }
        public string ProdId { get; set; }
        /// <summary>
        /// Key for signing outgoing requests; ResHashKey checks the gateway's signed answers.
        /// </summary>
        public string ReqHashKey { get; set; }
        public string ResHashKey { get; set; }

        public string GetRu()
        {
            if (Mode == MODE_UAT)
            {
                return RU_MODE_UAT;
            }
            else if (Mode == MODE_LIVE)
            {
                return RU_MODE_LIVE;
            }
            return RU_MODE_UAT;
        }

        public string GetUrl()
        {
            if (Mode == MODE_UAT)
            {
                return URL_MODE_UAT;
            }
            else if (Mode == MODE_LIVE)
            {
                return URL_MODE_LIVE;
            }
            return URL_MODE_UAT;
        }

        /// <summary>
        /// The same path as both return addresses, unaffected by Mode or the environment setting.
        /// </summary>
        public static string GetResponseExpression()
        {
            return "/mobilesdk/param";
        }
    }
}
