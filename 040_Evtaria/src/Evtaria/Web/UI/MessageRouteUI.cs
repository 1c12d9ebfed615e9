/*
 * Extends MessageRoute with the state a route editing page needs: the name the route was loaded
 * with, failover route lists and a distribution type. SetServices and GetServices convert between
 * a list of chosen routes and the route's Service and ServiceID. One route is stored directly,
 * while several are stored as failover arrays and Service points at a workload manager path built
 * from the route name. Prefixes are held as an array and converted to and from a
 * semicolon-separated string.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using Evtaria.Models.Modules;
using Evtaria.Xml;

namespace Evtaria.Web.UI
{
    public class MessageRouteUI : MessageRoute
    {
        private const string VS_ORIG_NAME = "VS_ORIG_NAME";

        public StateBag ViewState { get; set; }

        private string m_strOriginalName;
        /// <summary>
        /// When a ViewState bag is assigned, the value is read and written only there and the
        /// backing field is bypassed. A value set before ViewState was assigned is therefore no
        /// longer returned afterwards.
        /// </summary>
        public string OriginalName
        {
            get
            {
                if (ViewState != null)
                {
                    return ViewState[VS_ORIG_NAME] as string;
                }
                return m_strOriginalName;
            }
            set
            {
                if (ViewState != null)
                {
                    ViewState[VS_ORIG_NAME] = value;
                }
                else
                {
                    m_strOriginalName = value;
                }
            }
        }

        public string[] FailOverRoutes { get; set; }
        public string[] FailOverRoutesGuids { get; set; }
        public int MessageDistributionType { get; set; }

        /// <summary>
        /// The defaults are a single "*" prefix, distribution type 1 and empty failover arrays.
        /// OriginalName goes into the field here because ViewState is still null at this point.
        /// </summary>
        public MessageRouteUI()
        {
            this.ID = 0;
            this.Name = string.Empty;
            this.MediaType = Common.Definitions.MediaType.MediaTypes.Unknown;
            this.Prefixes = new string[] {"*"};
            this.Service = string.Empty;
            this.ServiceID = string.Empty;
            this.OriginalName = string.Empty;
            this.MessageDistributionType = 1;
            this.FailOverRoutes = new string[] { };
            this.FailOverRoutesGuids = new string[] { };
        }

        /// <summary>
        /// OriginalName starts equal to the source route's name, so a later change to Name can be
        /// compared against it.
        /// </summary>
        public MessageRouteUI(MessageRoute route)
        {
            this.ID = route.ID;
            this.Name = route.Name;
            this.MediaType = route.MediaType;
            this.Prefixes = route.Prefixes;
            this.Service = route.Service;
            this.ServiceID = route.ServiceID;
            this.OriginalName = route.Name;
            this.MessageDistributionType = 1;
            this.FailOverRoutes = new string[] { };
            this.FailOverRoutesGuids = new string[] { };
        }

        /// <summary>
        /// All four service fields are cleared first so nothing from an earlier call survives. Name
        /// must already be set, because the failover Service path is built from it; for example,
        /// Name "R1" with routes {"A","B"} gives Service "/Internal Workload Manager/R1" and an
        /// empty ServiceID.
        /// </summary>
        public void SetServices(string[] astrRoutes, string[] astrRoutesGuids)
        {
            this.Service = "";
            this.ServiceID = "";
            this.FailOverRoutes = new string[] { };
            this.FailOverRoutesGuids = new string[] { };

            if (astrRoutes.Length > 1) //failover !!
            {
                this.Service = "/Internal Workload Manager/" + this.Name; //LoadBalance
                this.FailOverRoutes = astrRoutes;
                this.FailOverRoutesGuids = astrRoutesGuids;
            }
            else if (astrRoutes.Length == 1) // a single explicit defined service
            {
                this.Service = astrRoutes[0];
                this.ServiceID = astrRoutesGuids[0];
            }
        }

        public void GetServices(out string[] astrRoutes, out string[] astrRoutesGuids)
        {
            // This is the inverse of SetServices: a Service whose module name is the workload
            // manager yields the stored failover arrays. Any other non-empty Service yields
            // one-element arrays, and an empty Service yields empty arrays.
            if (CXMLMessage.GetModuleName(this.Service)=="Internal Workload Manager")
            {
                //FailOver
                astrRoutes = this.FailOverRoutes;
                astrRoutesGuids = this.FailOverRoutesGuids;
            }
            else
            {
                if (string.IsNullOrEmpty(this.Service))
                {
                    astrRoutes = new string[]{};
                    astrRoutesGuids = new string[]{};
                }
                else
                {
                    //single service
                    astrRoutes = new string[]{this.Service};
                    astrRoutesGuids = new string[]{this.ServiceID};
                }
            }
        }

        public string GetPrefixesAsString()
        {
            if (this.Prefixes == null)
            {
                return string.Empty;
            }
            // Blank and whitespace-only entries are skipped before joining; for example {"49","
            // ","43"} becomes "49;43".
            return String.Join(";", Prefixes.Where(p => !String.IsNullOrWhiteSpace(p)).ToArray());
        }

        public void SetPrefixes(string prefixes)
        {
            // A null input leaves Prefixes null. Empty segments are dropped ("49;;43" becomes
            // {"49","43"}), but whitespace-only segments are kept.
            this.Prefixes = prefixes?.Split(new[] {';'}, System.StringSplitOptions.RemoveEmptyEntries);
        }
        public void SetPrefix(string prefix)
        {
            // Replaces every prefix with this one value, even when the value is null or empty.
            this.Prefixes = new[] {prefix};
        }
    }
}
