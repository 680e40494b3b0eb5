/*
 * Maps a row of the articles table onto properties through attributes that name each column, with
 * Id marked as primary key and Edited flagged with MySqlIgnoreOnUpdate. Category and Attachments
 * are not stored on the object. Each read of them runs a fresh repository lookup keyed by
 * CategoryId or Id. Tags is a plain list, and ShortTitle trims long titles for display.
 */
using System;
using System.Collections.Generic;
using Solletix.Db.Attributes;
using Solletix.Db.Interface;
using KBVault.DAL.Repository;

namespace KBVault.DAL.Entities
{
    [MySqlTable("articles")]
    public class Article : IMysqlTable
    {
        [MySqlField("Id")]
        [MySqlPrimaryKey(true)]
        public Int32 Id { get; set; }

        [MySqlField("Title")]
        public string Title { get; set; }

        [MySqlField("Content")]
        public string Content { get; set; }

        [MySqlField("Category_Id")]
        public int CategoryId { get; set; }

        [MySqlField("Meta_Description")]
        public string MetaDescription { get; set; }

        [MySqlField("Views")]
        public Int32 ViewCount { get; set; }

        [MySqlField("Likes")]
        public Int32 LikeCount { get; set; }

        [MySqlField("Created")]
        public DateTime Created { get; set; }

        [MySqlField("Edited")]
        [MySqlIgnoreOnUpdate]
        public DateTime Edited { get; set; }

        [MySqlField("Is_Draft")]
        public Int32 IsDraft { get; set; }

        [MySqlField("Publish_Start_Date")]
        public DateTime PublishStartDate { get; set; }

        [MySqlField("Publish_End_Date")]
        public DateTime PublishEndDate { get; set; }

        /// <summary>
        /// Calls CategoryRepository.Get with the current CategoryId on every access, so nothing is
        /// cached and changing CategoryId changes the result.
        /// </summary>
        public Category Category
        {
            get { return CategoryRepository.Get(CategoryId); }
        }

        public List<Attachment> Attachments
        {
            get
            {
                // Runs a new query each time it is read, so code that walks the list several times
                // should store it first.
                return AttachmentRepository.GetArticleAttachments(Id);
            }
        }

        /// <summary>
        /// Not tied to a column; it starts empty and nothing in this class fills it.
        /// </summary>
        public List<Tag> Tags = new List<Tag>();

        public string ShortTitle
        {
            get
            {
                // Example: a 45-character title returns its first 30 characters, while a title of
                // 30 or fewer comes back unchanged; Title must not be null here.
                return Title.Length > 30 ? Title.Substring(0, 30) : Title;
            }
        }
    }
}
