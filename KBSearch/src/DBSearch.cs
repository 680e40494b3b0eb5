/*
 * Runs MySQL full-text searches over non-draft articles whose publish window covers today, and
 * returns results one page at a time. The constructor turns the query into a boolean-mode phrase
 * and fixes the page size. Search then fetches one page as SpiderResult objects, while ResultCount
 * runs a count query with the same phrase and filters. Both methods log database errors and return
 * an empty list or zero instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solletix.Db;
using System.Data;
using NLog;

namespace KBSearch
{
    /// <summary>
    /// http://dev.mysql.com/doc/refman/5.0/en/fulltext-natural-language.html 
    /// </summary>
    public class Spider
    {
        Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The {0},{1} placeholders are filled by string.Format with the row offset and page size,
        /// while the phrase is passed as a parameter; the start date is inclusive and the end date
        /// exclusive.
        /// </summary>
        string searchSql = @" Select * 
                                      From   articles 
                                      where  is_draft=0 
                                        And  DATE(CURDATE())>=DATE(Publish_Start_Date) 
                                        And  DATE(CURDATE())<DATE(Publish_End_Date) 
                                        And MATCH (Title,Content)  AGAINST(@SearchPhrase  IN BOOLEAN MODE )
                                        limit {0},{1}
                                      ";

        /// <summary>
        /// Uses the same filters as searchSql but has no LIMIT, so it counts matches across all
        /// pages.
        /// </summary>
        string searchResultCountSql = @" Select count(*) TotalResultNumber
                                      From   articles 
                                      where  is_draft=0 
                                        And  DATE(CURDATE())>=DATE(Publish_Start_Date) 
                                        And  DATE(CURDATE())<DATE(Publish_End_Date) 
                                        And MATCH (Title,Content)  AGAINST(@SearchPhrase  IN BOOLEAN MODE )                                        
                                      ";

        private int PagingSize { get; set; }
        private string SearchQuery { get; set; }

        public int ResultCount()
        {
            try
            {
                var prms = new MysqlParameterCollection();
                prms.Add("SearchPhrase", SearchQuery);

                var dt = MySqlDb.Select(searchResultCountSql, prms);
                // The count query should return one row; any other row count falls through to
                // return 0.
                if (dt.Rows.Count == 1)
                {
                    return Convert.ToInt32(dt.Rows[0]["TotalResultNumber"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            return 0;
        }

        public Spider(string query, int pageSize)
        {
            // Each space-separated term gets a trailing wildcard, so "kb  search" becomes "kb*
            // search* ", with the empty entry dropped.
            var searchTerms = query.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).ToList();
            this.SearchQuery = "";

            foreach (var term in searchTerms)
            {
                this.SearchQuery += term + "* ";
            }

            this.PagingSize = pageSize;

        }

        public List<SpiderResult> Search(int page = 1)
        {
            var resultList = new List<SpiderResult>();
            try
            {
                // The row offset for LIMIT: page 3 with a page size of 10 gives offset 20.
                var rowOffset = (page - 1) * PagingSize;

                var prms = new MysqlParameterCollection();
                prms.Add("SearchPhrase", SearchQuery);

                // The offset and page size are formatted straight into the SQL text.
                var contentTable = MySqlDb.Select(string.Format(searchSql, rowOffset, PagingSize), prms);
                if (contentTable.Rows.Count > 0)
                {
                    foreach (DataRow item in contentTable.Rows)
                    {
                        // If a conversion fails on any row, the catch below returns only the rows
                        // added before it.
                        var result = new SpiderResult()
                        {
                            Content = item["Content"].ToString(),
                            Title = item["Title"].ToString(),
                            Id = Convert.ToInt32(item["Id"])
                        };
                        resultList.Add(result);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            return resultList;
        }
    }

    /// <summary>
    /// Holds the title, content and id of one matching article.
    /// </summary>
    public class SpiderResult
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public int Id { get; set; }
    }
}
