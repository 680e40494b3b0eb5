-- Tables read and written by KBVault.DAL and KBSearch.
-- articles is MyISAM: its FULLTEXT parser takes the prefix search that KBSearch.Spider builds.
CREATE TABLE IF NOT EXISTS categories (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS articles (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Title VARCHAR(255),
  Content TEXT,
  Category_Id INT NOT NULL DEFAULT 0,
  Meta_Description VARCHAR(255),
  Views INT NOT NULL DEFAULT 0,
  Likes INT NOT NULL DEFAULT 0,
  Created DATETIME,
  Edited DATETIME,
  Is_Draft INT NOT NULL DEFAULT 0,
  Publish_Start_Date DATETIME,
  Publish_End_Date DATETIME,
  FULLTEXT (Title, Content)
) ENGINE=MyISAM;

CREATE TABLE IF NOT EXISTS article_attachments (
  Id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  article_id INT NOT NULL DEFAULT 0,
  path VARCHAR(255),
  filename VARCHAR(255),
  extension VARCHAR(20),
  downloads INT NOT NULL DEFAULT 0,
  hash VARCHAR(64),
  hash_time DATETIME
);

CREATE TABLE IF NOT EXISTS users (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  user_name VARCHAR(100),
  password VARCHAR(32),
  user_type INT NOT NULL DEFAULT 0,
  name VARCHAR(100),
  last_name VARCHAR(100),
  email VARCHAR(255),
  user_logged_in INT NOT NULL DEFAULT 0
);
