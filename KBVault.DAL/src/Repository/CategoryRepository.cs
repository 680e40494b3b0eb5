/*
 * Fetches one category by filling a blank Category with the requested id and letting MySqlDb.Get
 * return the matching row.
 */
using System;
using Solletix.Db;
using KBVault.DAL.Entities;

namespace KBVault.DAL.Repository
{
    public class CategoryRepository : BaseRepository
    {
        public static Category Get(int id)
        {
            try
            {
                Category c = new Category();
                c.Id = id;
                c = MySqlDb.Get<Category>(c);
                return c;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // Errors are logged by message only, then rethrown unchanged.
                throw;
            }
        }
    }
}
