/*
 * Static data access for attachment rows. Create, Update, Delete and Get hand an Attachment to the
 * generic MySqlDb methods, which work from the entity's table attributes. The other two methods
 * use fixed SQL with named parameters. Every method logs the exception message and rethrows the
 * same exception, so callers still see the failure with its stack intact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solletix.Db;
using Solletix.Db.Extensions;
using Solletix.Db.Interface;
using KBVault.DAL.Entities;
using System.Data;

namespace KBVault.DAL.Repository
{
    public class AttachmentRepository : BaseRepository
    {
        private static string GetArticleAttachmentsCommand = "Select * from article_attachments where article_id = @ArticleId";
        private static string UpdateAttachmentArticleByHashKey = "update article_attachments set article_id=@ArticleId where hash=@HashKey";
        /// <summary>
        /// Declared ref, but only the Id of the passed object is set, from the value MySqlDb.Insert
        /// returns; the reference itself is never replaced.
        /// </summary>
        public static void Create(ref Attachment a)
        {
            try
            {
               a.Id = MySqlDb.Insert(a);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        public static void Update(Attachment a)
        {
            try
            {
                MySqlDb.Update(a);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        public static void Delete(int id)
        {
            try
            {
                // Only Id is filled in before the object goes to MySqlDb.Delete; the other fields
                // stay at their defaults.
                Attachment a = new Attachment();
                a.Id = id;

                MySqlDb.Delete(a);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        public static Attachment Get(int id)
        {
            try
            {
                Attachment a = new Attachment();
                a.Id = id;
                // The object MySqlDb.Get returns replaces the one built here, which served only to
                // carry the key.
                a = MySqlDb.Get<Attachment>(a);
                return a;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Every row whose hash matches gets this article id, so several attachments sharing a hash
        /// are all relinked; when none matches, nothing changes.
        /// </summary>
        public static void UpdateArticleIdByHash(long articleId, string hash)
        {
            try
            {
                MysqlParameterCollection parms = new MysqlParameterCollection();
                parms.Add("ArticleId", articleId);
                parms.Add("HashKey", hash);
                MySqlDb.ExecuteQuery(UpdateAttachmentArticleByHashKey, parms);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        public static List<Attachment> GetArticleAttachments(int articleId)
        {
            try
            {
                List<Attachment> attachments = new List<Attachment>();
                MysqlParameterCollection parms = new MysqlParameterCollection();
                parms.Add("ArticleId", articleId);
                DataTable dt = MySqlDb.Select(GetArticleAttachmentsCommand, parms);
                // With no matching rows the method returns an empty list, never null.
                if (dt.Rows.Count > 0)
                {
                    Attachment a;
                    foreach (DataRow r in dt.Rows)
                    {
                        a = new Attachment();
                        // Fills the new object's properties from the row's columns.
                        a.CreateObjectFromDataRow(r);
                        attachments.Add(a);
                    }
                }
                return attachments;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }
    }
}
