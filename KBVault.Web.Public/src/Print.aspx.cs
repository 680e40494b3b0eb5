/*
 * Fetches the article for ActiveArticleId on every request, then fills the title and body controls
 * on the first load only, not on postbacks.
 */
using KBVault.DAL.Entities;
using KBVault.DAL.Repository;
using System;

namespace KBVault.Web.Public
{
    public partial class Print : Infrastructure.KBVaultBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            base.Page_Load(sender, e);
            Article a = ArticleRepository.Get(ActiveArticleId);
            if (!Page.IsPostBack)
            {
                // The stored content is HTML-decoded and set as markup, while the title below goes
                // in as escaped text.
                articleContent.InnerHtml = Server.HtmlDecode(a.Content);
                articleTitle.InnerText = a.Title;
            }
        }
    }
}
