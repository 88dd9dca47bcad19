-- The database FWMySQL reads and writes: every table and column its calls use, in plain form.
-- Load it with: mysql < 002_Socket/schema.sql
CREATE DATABASE IF NOT EXISTS bbs_velvivik_fun CHARACTER SET utf8mb4;
USE bbs_velvivik_fun;

-- Forum accounts: password is md5(md5(password) + salt).
CREATE TABLE IF NOT EXISTS pre_ucenter_members (
  uid INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  username VARCHAR(15) NOT NULL UNIQUE,
  password CHAR(32) NOT NULL,
  email VARCHAR(255) NOT NULL,
  salt CHAR(6) NOT NULL
);

-- groupid 10 is a new member, 21 a vip and 1 an admin.
CREATE TABLE IF NOT EXISTS pre_common_member (
  uid INT UNSIGNED NOT NULL PRIMARY KEY,
  username VARCHAR(15) NOT NULL,
  password CHAR(32) NOT NULL,
  email VARCHAR(255) NOT NULL,
  groupid SMALLINT UNSIGNED NOT NULL DEFAULT 10
);

CREATE TABLE IF NOT EXISTS pre_ucenter_memberfields (uid INT UNSIGNED NOT NULL PRIMARY KEY);
CREATE TABLE IF NOT EXISTS pre_common_member_status (uid INT UNSIGNED NOT NULL PRIMARY KEY);
CREATE TABLE IF NOT EXISTS pre_common_member_profile (uid INT UNSIGNED NOT NULL PRIMARY KEY);
CREATE TABLE IF NOT EXISTS pre_common_member_field_forum (uid INT UNSIGNED NOT NULL PRIMARY KEY);
CREATE TABLE IF NOT EXISTS pre_common_member_field_home (uid INT UNSIGNED NOT NULL PRIMARY KEY);
CREATE TABLE IF NOT EXISTS pre_common_member_count (uid INT UNSIGNED NOT NULL PRIMARY KEY);

CREATE TABLE IF NOT EXISTS my_register_info (
  uid INT UNSIGNED NOT NULL PRIMARY KEY,
  username VARCHAR(15) NOT NULL,
  password CHAR(32) NOT NULL,
  email VARCHAR(255) NOT NULL,
  fromapp VARCHAR(64) NOT NULL,
  regdate BIGINT NOT NULL
);

-- One column per product: 1 when the user has it.
CREATE TABLE IF NOT EXISTS my_userprod_max (
  uid INT UNSIGNED NOT NULL PRIMARY KEY,
  username VARCHAR(15) NOT NULL,
  srtgener TINYINT NOT NULL DEFAULT 0,
  vip TINYINT NOT NULL DEFAULT 0
);

-- The catalogue: token is AEPlugin, Tool or Game.
CREATE TABLE IF NOT EXISTS my_products (
  softid VARCHAR(64) NOT NULL PRIMARY KEY,
  litname VARCHAR(64) NOT NULL,
  token VARCHAR(16) NOT NULL,
  price VARCHAR(16) NOT NULL DEFAULT '0'
);
