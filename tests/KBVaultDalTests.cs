/*
 * Exercises the user, attachment and article repositories against the live database: each test
 * creates its own rows, then checks reads, updates, links and deletes. Covered are password
 * storage and checking, List order, the logged-in flag, linking attachments by hash, and an
 * article loading its category, attachments and short title.
 */
using System;
using System.Linq;
using KBVault.DAL.Entities;
using KBVault.DAL.Repository;
using Solletix.Db;
using Xunit;

namespace KBVault.Tests
{
    public class KBVaultDalTests
    {
        /// <summary>
        /// The Password value a user created with "secret" must hold, and must still hold after an
        /// Update that leaves out the second argument.
        /// </summary>
        const string SecretMd5 = "5eb65d433a752f20d1da4eb86c784c8a";

        [Fact]
        public void UserAccountsAreCreatedReadUpdatedListedAndDeleted()
        {
            string name = TestData.UniqueWord("user");
            User b = UserRepository.Create("b" + name, "secret", 1, "Bea", "Brown", "bea@example.org");
            User a = UserRepository.Create("a" + name, "secret", (int)UserLevel.Admin);

            User read = UserRepository.Get(b.Id);
            Assert.Equal("b" + name, read.UserName);
            Assert.Equal("Brown", read.LastName);
            Assert.Equal(SecretMd5, read.Password);
            Assert.Equal(b.Id, UserRepository.Get("b" + name).Id);

            read.Email = "brown@example.org";
            // Update without a second argument must leave the stored password as it was.
            UserRepository.Update(read);
            read = UserRepository.Get(b.Id);
            Assert.Equal("brown@example.org", read.Email);
            Assert.Equal(SecretMd5, read.Password);
            read.Password = "changed";
            // With true, the Password set on the object replaces the old one, so Validate accepts
            // "changed".
            UserRepository.Update(read, true);
            Assert.True(UserRepository.Validate("b" + name, "changed"));

            // a was created second yet must come before b, so List's order is not ascending
            // creation order.
            var ids = UserRepository.List().Select(u => u.Id).ToList();
            Assert.True(ids.IndexOf(a.Id) >= 0 && ids.IndexOf(a.Id) < ids.IndexOf(b.Id));

            UserRepository.Delete(b.Id);
            UserRepository.Delete(a.Id);
            // After Delete, Get returns null rather than throwing, both by id and by user name.
            Assert.Null(UserRepository.Get(b.Id));
            Assert.Null(UserRepository.Get("a" + name));
        }

        [Fact]
        public void ValidateAcceptsOnlyTheRightPasswordOfAnExistingUser()
        {
            string name = TestData.UniqueWord("user");
            UserRepository.Create(name, "secret", 1);
            Assert.True(UserRepository.Validate(name, "secret"));
            // A password differing only in case must fail.
            Assert.False(UserRepository.Validate(name, "Secret"));
            // An unknown user name yields false, not an exception.
            Assert.False(UserRepository.Validate(TestData.UniqueWord("nobody"), "secret"));
        }

        [Fact]
        public void LoggedInStatusFollowsLogInLogOffAndLogoffAll()
        {
            User u = UserRepository.Create(TestData.UniqueWord("user"), "secret", 1);
            UserRepository.SetUserLoggedIn(u);
            Assert.True(UserRepository.Get(u.Id).IsLoggedIn);
            UserRepository.SetUserLoggedOff(u);
            Assert.False(UserRepository.Get(u.Id).IsLoggedIn);
            UserRepository.SetUserLoggedIn(u);
            // LogoffAllUsers clears the flag that SetUserLoggedIn set.
            UserRepository.LogoffAllUsers();
            Assert.False(UserRepository.Get(u.Id).IsLoggedIn);
        }

        [Fact]
        public void AttachmentsAreWrittenMovedToAnArticleByHashAndDeleted()
        {
            int articleId = TestData.NewArticle("Attachment host", "body");
            string hash = TestData.UniqueWord("h");
            var created = new Attachment { Path = "/files", FileName = "manual.pdf", Extension = "pdf", Hash = hash, HashTime = DateTime.Today };
            // Create fills Id through ref and builds Href as Path, slash, Id, dot, Extension: Path
            // "/files", Id 7 and pdf give "/files/7.pdf".
            AttachmentRepository.Create(ref created);
            Assert.True(created.Id > 0);
            Assert.Equal("/files/" + created.Id + ".pdf", created.Href);
            Assert.Null(created.Article);

            // The hash is a fresh unique word, so no other row shares it with this attachment.
            AttachmentRepository.UpdateArticleIdByHash(articleId, hash);
            Attachment read = AttachmentRepository.Get((int)created.Id);
            Assert.Equal(articleId, read.ArticleId);
            Assert.Equal("manual.pdf", read.FileName);
            Assert.Equal(DateTime.Today, read.HashTime);
            // Get also loads the linked article, which was null before linking.
            Assert.Equal("Attachment host", read.Article.Title);

            read.Downloads = 3;
            AttachmentRepository.Update(read);
            Assert.Equal(3, AttachmentRepository.GetArticleAttachments(articleId).Single().Downloads);

            AttachmentRepository.Delete((int)created.Id);
            Assert.Null(AttachmentRepository.Get((int)created.Id));
            Assert.Empty(AttachmentRepository.GetArticleAttachments(articleId));
        }

        [Fact]
        public void ArticleReadsItsCategoryAttachmentsAndShortTitle()
        {
            int categoryId = (int)MySqlDb.Insert(new Category { Name = "Networking" });
            string longTitle = "Setting up the office network printers";
            int articleId = TestData.NewArticle(longTitle, "body", categoryId: categoryId);
            var attachment = new Attachment { ArticleId = articleId, Path = "/files", Extension = "txt", HashTime = DateTime.Today };
            AttachmentRepository.Create(ref attachment);

            Article article = ArticleRepository.Get(articleId);
            Assert.Equal("Networking", article.Category.Name);
            Assert.Equal(attachment.Id, article.Attachments.Single().Id);
            // ShortTitle keeps the first 30 characters: the 38-character title becomes "Setting up
            // the office network " with its trailing space, while "Short" stays whole.
            Assert.Equal(longTitle.Substring(0, 30), article.ShortTitle);
            Assert.Equal("Short", new Article { Title = "Short" }.ShortTitle);
        }
    }
}
