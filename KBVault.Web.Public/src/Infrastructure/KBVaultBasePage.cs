using System;
using System.Web.UI;

namespace KBVault.Web.Infrastructure
{
    public class KBVaultBasePage : Page
    {
        /// <summary>
        /// The article id from the query string (?id=N); 0 when it is missing.
        /// </summary>
        protected int ActiveArticleId { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            ActiveArticleId = Convert.ToInt32(Request.QueryString["id"]);
        }
    }
}
