/*
 * Loads one article by id through the generic MySqlDb lookup, logging and rethrowing any failure.
 */
using System;
using Solletix.Db;
using KBVault.DAL.Entities;

namespace KBVault.DAL.Repository
{
    public class ArticleRepository : BaseRepository
    {
        public static Article Get(int id)
        {
            try
            {
                Article a = new Article();
                a.Id = id;
                a = MySqlDb.Get<Article>(a);
                return a;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // A bare throw keeps the original stack trace after the message is logged.
                throw;
            }
        }
    }
}
