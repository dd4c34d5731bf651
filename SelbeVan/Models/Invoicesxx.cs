/*
 * Holds one flat invoice record made of string fields plus an integer Id. Only two setters do any
 * work: Kprq and Spdj normalise their input when it is assigned, so their getters return the
 * normalised text. Every other property keeps exactly what it is given.
 */
using System;

namespace SelbeVan.Models
{
    public class Invoicesxx
    {
        private string kprq_;
        public string Kprq
        {
            get { return kprq_; }
            set
            {
                kprq_ = value;
                // Null or empty is kept as given. Any other value must parse as a date under the
                // current culture, and it is then reduced to yyyy-MM-dd with the time dropped. If
                // Convert.ToDateTime throws, the raw value has already been stored by the previous
                // step.
                if (!string.IsNullOrEmpty(kprq_))
                {
                    kprq_ = Convert.ToDateTime(value).ToString("yyyy-MM-dd");
                }
            }
        }

        private string spdj_;
        public string Spdj
        {
            get { return spdj_; }
            set
            {
                spdj_ = value;
                // Rounds to two decimals using Math.Round's default ToEven midpoint rule, so
                // "1.005" becomes "1.00" and "1.015" becomes "1.02". Rounding adds no digits, so
                // "12" stays "12". Parsing and ToString use the current culture, and a non-numeric
                // value throws after the raw text is already stored.
                if (!string.IsNullOrEmpty(spdj_))
                {
                    spdj_ = Math.Round(Convert.ToDecimal(value),2) .ToString();
                }
            }
        }

        public int Id { get; set; }

        public string Fpdm { get; set; }

        public string Fphm { get; set; }

        public string Fplx { get; set; }       

        public string Gfmc { get; set; }

        public string Gfsh { get; set; }

        public string Gfdz { get; set; }

        public string Gfyh { get; set; }

        public string Kpje { get; set; }

        public string Kpsl { get; set; }

        public string Kpse { get; set; }

        public string Kpksrq { get; set; }

        public string Kpjsrq { get; set; }

        public string Skr { get; set; }

        public string Fhr { get; set; }

        public string Kpr { get; set; }

        public string Mw { get; set; }

        public string Xfmc { get; set; }

        public string Xfsh { get; set; }

        public string Xfdz { get; set; }

        public string Xfyh { get; set; }

        public string Kpjh { get; set; }

        public string Bz { get; set; }

        public string Zfbz { get; set; }

        public string Qdbz { get; set; }

        public string Billcode { get; set; }

        public string Createddate { get; set; }

        public string Status { get; set; }

        public string Extracteddate { get; set; }

        public string Spbm { get; set; }

        public string Spmc { get; set; }

        public string Spgg { get; set; }

        public string Spdw { get; set; }

        public string Spsm { get; set; }

        public string Spsl { get; set; }

        public string Spslv { get; set; }

        public string Spje { get; set; }

        public string Spse { get; set; }

        public string Hsjbj { get; set; }

        public string Zkhbj { get; set; }

        public string Flbm { get; set; }

        public string Jshj { get; set; }

        public string Mark { get; set; }
    }
}
