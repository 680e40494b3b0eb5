using System;
using KBVault.DAL.Entities;
using Solletix.Db;
using Xunit;

// The connection test counts on no other query running beside it, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KBVault.Tests
{
    static class TestData
    {
        /// <summary>
        /// A word that no other row holds, so each test finds only its own rows.
        /// </summary>
        public static string UniqueWord(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N");
        }

        public static int NewArticle(string title, string content, int isDraft = 0, int startDays = -1, int endDays = 1, int categoryId = 0)
        {
            return (int)MySqlDb.Insert(new Article
            {
                Title = title,
                Content = content,
                CategoryId = categoryId,
                IsDraft = isDraft,
                Created = DateTime.Now,
                Edited = DateTime.Now,
                PublishStartDate = DateTime.Today.AddDays(startDays),
                PublishEndDate = DateTime.Today.AddDays(endDays)
            });
        }
    }
}
