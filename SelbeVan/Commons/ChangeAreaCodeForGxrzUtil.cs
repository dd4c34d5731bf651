/*
 * Maps an area code string to a fixed HTTPS base address chosen by its first two characters, and a
 * few prefixes are refined by the first four. Null, empty or one-character input yields an empty
 * string. Any two-character prefix not listed falls back to the default address, which is the same
 * one returned for prefix "11".
 */
namespace SelbeVan.Commons
{
    public static class ChangeAreaCodeForGxrzUtil
    {
        /// <summary>
        /// Trace: "440300" gives prefix "44" and code "4403", so the general address for 44 is set
        /// first and then replaced by the four-character override. By contrast, "4401" keeps the
        /// general address.
        /// </summary>
        public static string GetWebUrl(string areaCode)
        {
            string webHttpUrl = string.Empty;
            // This length check guards Substring(0, 2) below; without it a one-character code
            // would throw ArgumentOutOfRangeException.
            if (!string.IsNullOrEmpty(areaCode) && areaCode.Length >= 2)
            {
                // code stays empty for two- or three-character inputs, so no four-character
                // comparison can match and only the two-character address is used.
                string code = string.Empty;
                if (areaCode.Length >= 4)
                {
                    code = areaCode.Substring(0, 4);
                }
                // Only the leading characters are examined; anything after the fourth character
                // never affects the result.
                switch (areaCode.Substring(0, 2))
                {
                    case "11":
                        webHttpUrl = "https://fpdk.bjsat.gov.cn";
                        break;
                    case "12":
                        webHttpUrl = "https://fpdk.tjsat.gov.cn";
                        break;
                    case "13":
                        webHttpUrl = "https://fpdk.he-n-tax.gov.cn:81";
                        break;
                    case "14":
                        webHttpUrl = "https://fpdk.tax.sx.cn";
                        break;
                    case "15":
                        webHttpUrl = "https://fpdk.nm-n-tax.gov.cn";
                        break;
                    case "21":
                        webHttpUrl = "https://fpdk.tax.ln.cn";
                        // The override is assigned after the prefix's general address, so it wins
                        // when both apply. The same pattern is used for prefixes 35, 37 and 44.
                        if (code == "2102")
                        {
                            webHttpUrl = "https://fpdk.dlntax.gov.cn";
                        }
                        break;
                    case "22":
                        webHttpUrl = "https://fpdk.jl-n-tax.gov.cn:4431";
                        break;
                    case "23":
                        webHttpUrl = "https://fpdk.hl-n-tax.gov.cn";
                        break;
                    case "31":
                        webHttpUrl = "https://fpdk.tax.sh.gov.cn";
                        break;
                    case "32":
                        webHttpUrl = "https://fpdk.jsgs.gov.cn";
                        break;
                    case "33":
                        webHttpUrl = "https://fpdk.zjtax.gov.cn";
                        break;
                    case "34":
                        webHttpUrl = "https://fpdk.ah-n-tax.gov.cn";
                        break;
                    case "35":
                        webHttpUrl = "https://fpdk.fj-n-tax.gov.cn";
                        if (code == "3502")
                        {
                            webHttpUrl = "https://fpdk.xm-n-tax.gov.cn";
                        }
                        break;
                    case "36":
                        webHttpUrl = "https://fpdk.jxgs.gov.cn";
                        break;
                    case "37":
                        webHttpUrl = "https://fpdk.sd-n-tax.gov.cn";
                        if (code == "3702")
                        {
                            webHttpUrl = "https://fpdk.sd-n-tax.gov.cn";
                        }
                        break;
                    case "41":
                        webHttpUrl = "https://fpdk.ha-n-tax.gov.cn";
                        break;
                    case "42":
                        webHttpUrl = "https://fpdk.hb-n-tax.gov.cn";
                        break;
                    case "43":
                        webHttpUrl = "https://fpdk.hntax.gov.cn";
                        break;
                    case "44":
                        webHttpUrl = "https://fpdk.gd-n-tax.gov.cn";
                        if (code == "4403")
                        {
                            webHttpUrl = "https://fpdk.szgs.gov.cn";
                        }
                        break;
                    case "45":
                        webHttpUrl = "https://fpdk.gxgs.gov.cn";
                        break;
                    case "46":
                        webHttpUrl = "https://fpdk.hitax.gov.cn";
                        break;
                    case "50":
                        webHttpUrl = "https://fpdk.cqsw.gov.cn";
                        break;
                    case "51":
                        webHttpUrl = "https://fpdk.sc-n-tax.gov.cn";
                        break;
                    case "52":
                        webHttpUrl = "https://fpdk.gz-n-tax.gov.cn";
                        break;
                    case "53":
                        webHttpUrl = "https://fpdk.yngs.gov.cn";
                        break;
                    case "54":
                        webHttpUrl = "https://fpdk.xztax.gov.cn";
                        break;
                    case "61":
                        webHttpUrl = "https://fprzweb.sn-n-tax.gov.cn";
                        break;
                    case "62":
                        webHttpUrl = "https://fpdk.gs-n-tax.gov.cn";
                        break;
                    case "63":
                        webHttpUrl = "https://fpdk.qh-n-tax.gov.cn";
                        break;
                    case "64":
                        webHttpUrl = "https://fpdk.nxgs.gov.cn";
                        break;
                    case "65":
                        webHttpUrl = "https://fpdk.xj-n-tax.gov.cn";
                        break;
                    // Any unlisted two-character prefix lands here, including non-digit ones such
                    // as "AB", rather than producing an empty string.
                    default:
                        webHttpUrl = "https://fpdk.bjsat.gov.cn";
                        break;
                }
            }
            // Callers get either an address or string.Empty, never null.
            return webHttpUrl;
        }
    }
}
