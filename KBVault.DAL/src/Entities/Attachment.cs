/*
 * Maps a row of article_attachments onto properties and derives two values from them. Href builds
 * a link from the stored fields. Article loads the owning article on each read through
 * ArticleRepository.
 */
using System;
using Solletix.Db.Attributes;
using Solletix.Db.Interface;
using KBVault.DAL.Repository;

namespace KBVault.DAL.Entities
{
    [MySqlTable("article_attachments")]
    public class Attachment : IMysqlTable
    {
        [MySqlField("Id")]
        [MySqlPrimaryKey(true)]
        [MySqlIgnoreOnUpdate]
        public long Id { get; set; }

        [MySqlField("article_id")]
        public int ArticleId { get; set; }

        [MySqlField("path")]
        public string Path { get; set; }

        [MySqlField("filename")]
        public string FileName { get; set; }

        [MySqlField("extension")]
        public string Extension { get; set; }

        [MySqlField("downloads")]
        public int Downloads { get; set; }

        [MySqlField("hash")]
        public string Hash { get; set; }

        [MySqlField("hash_time")]
        public DateTime HashTime { get; set; }

        public string Href
        {
            // Example: Path "files", Id 7 and Extension "pdf" give "files/7.pdf"; the dot is added
            // here, so Extension should not start with one.
            get { return String.Format("{0}/{1}.{2}", Path, Id, Extension); }
        }

        public Article Article
        {
            get
            {
                // A zero or negative ArticleId returns null without querying.
                return ArticleId > 0 ? ArticleRepository.Get(ArticleId) : null;
            }
        }
    }
}
