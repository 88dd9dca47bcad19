/*
 * Wraps all of the program's database access. The constructor builds the connection string and
 * loads a table of product packs from a JSON document into the static DictPacks. Each public
 * method then opens its own connection, runs one or more statements and closes the connection in a
 * finally block. Lookup and login search the member table first by username and then by email, and
 * login compares a salted double MD5 hash. AddUser checks its input with IsValidUserName and
 * IsValidEmail and then writes a new account to several tables in one transaction. ActiveUserProd
 * expands pack names through DictPacks and sets per-product flag columns for a user.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using MySql.Data.MySqlClient;

public class FWMySQL
{
    /// <summary>
    /// Holds the server, port 3306, credentials and the utf8 charset. Every method builds a fresh
    /// MySqlConnection from it.
    /// </summary>
    string connectionStr;
    /// <summary>
    /// Maps a pack name to the product names it contains. It is static, so all instances share it,
    /// and each constructor call replaces it with the list that call just downloaded.
    /// </summary>
    static Dictionary<string, string[]> DictPacks;

    /// <summary>
    /// Returns the given names plus the members of each pack named among them, skipping names
    /// already present; the pack names themselves stay in the list. Example: with {"p": ["a","b"]}
    /// in DictPacks, {"p","a"} becomes {"p","a","b"}. The check runs during a single pass over
    /// DictPacks, so a pack that was added as a member of another pack is expanded only if its own
    /// entry comes later in that pass.
    /// </summary>
    static List<string> GetRealLitnameList(string[] litnames)
    {
        List<string> realLitNames = litnames.ToList();
        foreach (var item in DictPacks)
        {
            if (realLitNames.Contains(item.Key))
            {
                for (int i = 0; i < item.Value.Length; i++)
                {
                    if (!realLitNames.Contains(item.Value[i]))
                    {
                        realLitNames.Add(item.Value[i]);
                    }
                }
            }
        }
        return realLitNames;
    }
     
    /// <summary>
    /// The password goes into the connection string as given. If the pack list cannot be
    /// downloaded, ReadWebCtnt returns null and JObject.Parse throws, so construction fails.
    /// </summary>
    public FWMySQL(string mySqlPwd)
    {
        // FW_MYSQL_SERVER and FW_PACKS_URL point at another server and pack list, e.g. "127.0.0.1"
        // and "file:///srv/json/prodInclude.json".
        string server = Environment.GetEnvironmentVariable("FW_MYSQL_SERVER") ?? "203.0.113.10";
        connectionStr = "Server=" + server + ";port=3306;Database=bbs_velvivik_fun;UserID=bbs_velvivik_fun;Password=" + mySqlPwd + ";CharSet=utf8;";
        DictPacks = new Dictionary<string, string[]>();
        string jsonStr = FWUtil.ReadWebCtnt(Environment.GetEnvironmentVariable("FW_PACKS_URL") ?? "https://downloads.example/json/prodInclude.json");

        var jObject = JObject.Parse(jsonStr);

        foreach (var item in jObject)
        {
            string key = item.Key;

            // Only top-level properties whose value is an array are kept; strings, numbers and
            // objects are ignored.
            if (item.Value is JArray)
            {
                string[] ary = item.Value.ToObject<string[]>();
                DictPacks.Add(key, ary);
            }
        }
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of input and returns the 16-byte digest as 32 lowercase hex
    /// characters, the form compared with the stored password column.
    /// </summary>
    public string Md5(string input)
    {
        string hashString;
        using (MD5 md5 = MD5.Create())
        {
            hashString = string.Join("", md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(ba => ba.ToString("x2")));
        }
        return hashString;
    }

    public UserLoginInfo GetUserInfo(string input)
    {
        // Columns are searched in this order, and the first one that yields a row wins, so a
        // username match is preferred over an email match. Because the names come from this fixed
        // array, they can be placed directly into the query text.
        string[] indexNames = { "username", "email" };
        var userInfo = new UserLoginInfo();

        MySqlConnection conn = new MySqlConnection(connectionStr);
        try
        {
            conn.Open();
            for (int i = 0; i < indexNames.Length; i++)
            {
                string index = indexNames[i];
                string selectQuery = "Select * from pre_ucenter_members where " + index + "=@input";


                MySqlCommand cmd = conn.CreateCommand();
                cmd.CommandText = selectQuery;
                cmd.Parameters.AddWithValue("@input", input);
                MySqlDataReader reader = cmd.ExecuteReader();

                // Only the first matching row is read.
                reader.Read();
                if (reader.HasRows)
                {
                    userInfo.Uid = reader["uid"].ToString();
                    userInfo.UserName = reader["username"].ToString();
                    userInfo.Email = reader["email"].ToString();
                    break;
                }
                reader.Close();
            }
            conn.Close();
            // Uid stays null when neither query found a row. On success Msg remains null.
            if (userInfo.Uid == null)
            {
                userInfo.Msg = "未找到该用户的注册信息";
            }
        }
        catch (Exception e)
        {
            // Any database error replaces Msg with the failure text plus the exception message;
            // fields already filled are kept.
            userInfo.Msg = "搜寻用户信息失败：" + e.Message;
        }
        finally
        {
            conn.Close();
        }

        return userInfo;
    }

    /// <summary>
    /// Succeeds on the first lookup, by username and then by email, whose stored hash equals
    /// Md5(Md5(inputPwd) + salt). On success Msg holds the success text and Email stays null.
    /// Otherwise Msg reports either the exception or a password mismatch, and an unknown account
    /// also gets the mismatch message.
    /// </summary>
    public UserLoginInfo CheckBBSlogin(string input, string inputPwd)
    {
        string[] indexNames = { "username", "email" };
        var userInfo = new UserLoginInfo();

        // These start empty, so when no row matches, the 32-character computed hash cannot equal
        // pwd. Values from the username lookup carry into the email lookup when the email lookup
        // finds no row.
        string uid = "";
        string pwd = "";
        string name = "";
        string salt = "";

        MySqlConnection conn = new MySqlConnection(connectionStr);

        try
        {
            conn.Open();
            for (int i = 0; i < indexNames.Length; i++)
            {
                string index = indexNames[i];
                string selectQuery = "Select uid, username, password, salt  from pre_ucenter_members where " + index + "=@input";


                MySqlCommand cmd = conn.CreateCommand();
                cmd.CommandText = selectQuery;
                cmd.Parameters.AddWithValue("@input", input);
                MySqlDataReader reader = cmd.ExecuteReader();

                // If several rows match, the values of the last row are used.
                while (reader.Read())
                {
                    uid = reader["uid"].ToString();
                    pwd = reader["password"].ToString();
                    name = reader["username"].ToString();
                    salt = reader["salt"].ToString();
                }
                reader.Close();

                string md5pwd = Md5(Md5(inputPwd) + salt);

                if (md5pwd.Equals(pwd))
                {
                    userInfo.UserName = name;
                    userInfo.Uid = uid;
                    userInfo.Msg = "登录成功";
                    break;
                }
            }
            conn.Close();
        }
        catch (Exception e)
        {
            userInfo.Msg = "登录失败：" + e.Message;
        }
        finally
        {
            conn.Close();
        }

        // Both fields are null here only when no lookup matched and no exception occurred.
        if (userInfo.UserName == null && userInfo.Msg == null)
        {
            userInfo.Msg = "密码不匹配";
        }

        return userInfo;
    }

    /// <summary>
    /// Returns tarItemName from the last row where indexName equals indexVal, or "" when no row
    /// matches. A NULL column also gives "", because DBNull converts to an empty string. Only
    /// indexVal is bound as a parameter; table and column names are placed into the text, so
    /// callers pass fixed names. Errors are not caught and reach the caller after the connection is
    /// closed.
    /// </summary>
    public string GetValFromMySQL(string tableName, string indexName, string indexVal, string tarItemName)
    {
        string val = "";

        MySqlConnection conn = new MySqlConnection(connectionStr);

        string query = "Select " + tarItemName + " from " + tableName + " where " + indexName + "=@indexVal";


        MySqlCommand cmd = conn.CreateCommand();
        cmd.CommandText = query;
        cmd.Parameters.AddWithValue("@indexVal", indexVal);
        try
        {
            conn.Open();
            MySqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                val = reader[tarItemName].ToString();
            }
            reader.Close();
        }
        finally
        {
            conn.Close();
        }
        return val;
    }

    #region GetTokenTypes
    /// <summary>
    /// Get Tokentypes from mysql
    /// First: prodname, Second: token
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, TokenType> GetTokenTypes()
    {
        // Keyed by litname.
        Dictionary<string, TokenType> typeDictionary = new Dictionary<string, TokenType>();

        MySqlConnection conn = new MySqlConnection(connectionStr);

        string query = "Select litname, token from my_products";


        MySqlCommand cmd = conn.CreateCommand();
        cmd.CommandText = query;
        try
        {
            conn.Open();
            MySqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                TokenType tokenType = TokenType.none;
                // Token text is matched exactly, including case. Anything else, NULL included,
                // maps to TokenType.none.
                switch (reader["token"])
                {
                    case "AEPlugin":
                        tokenType = TokenType.AEPlugin;
                        break;
                    case "Tool":
                        tokenType = TokenType.Tool;
                        break;
                    case "Game":
                        tokenType = TokenType.Game;
                        break;
                    default:
                        tokenType = TokenType.none;
                        break;
                }
                var prodname = reader["litname"].ToString();

                // A repeated litname makes Add throw. The exception is swallowed, so the type from
                // the first such row is kept.
                try
                {
                    typeDictionary.Add(prodname, tokenType);
                }
                catch (Exception)
                {
                }
            }
            reader.Close();
        }
        finally
        {
            conn.Close();
        }

        return typeDictionary;
    }
    #endregion

   
    #region SetValFromMySQL
    public void SetValFromMySQL(string tableName, string indexName, string indexVal, string tarItemName, string newVal)
    {
        MySqlConnection conn = new MySqlConnection(connectionStr);
        string query = "UPDATE " + tableName + " SET " + tarItemName + " = @newVal WHERE " + tableName + "." + indexName + " = @indexVal";
        MySqlCommand cmd = conn.CreateCommand();
        cmd.CommandText = query;
        cmd.Parameters.AddWithValue("@newVal", newVal);
        cmd.Parameters.AddWithValue("@indexVal", indexVal);
        try
        {
            conn.Open();
            MySqlDataReader reader = cmd.ExecuteReader();
            reader.Close();
        }
        finally
        {
            conn.Close();
        }
    }
    #endregion

    /// <summary>
    /// Returns every column of the matching row as a column name mapped to its text. The table name
    /// is wrapped in backticks; the index column is not. A second matching row repeats the column
    /// names and makes Add throw, so callers query by a column that identifies one row. No match
    /// gives an empty dictionary.
    /// </summary>
    public Dictionary<string, string> GetAllValsFromTable(string table, string indexName, string indexVal)
    {
        MySqlConnection conn = new MySqlConnection(connectionStr);
        string query = "SELECT * FROM `" + table + "` WHERE " + indexName + " = @indexVal";
        MySqlCommand cmd = conn.CreateCommand();
        cmd.CommandText = query;
        cmd.Parameters.AddWithValue("@indexVal", indexVal);
        var dict = new Dictionary<string, string>();
        try
        {
            conn.Open();
            MySqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dict.Add(reader.GetName(i), reader.GetValue(i).ToString());
                }
            }
            reader.Close();
        }
        finally
        {
            conn.Close();
        }
        return dict;
    }

    #region GetAllProductPrice
    /// <summary>
    /// Maps softid to the text of the priceItemName column for every product row, with
    /// priceItemName inserted as a column name. A repeated softid makes Add throw, and the whole
    /// call fails.
    /// </summary>
    public Dictionary<string, string> GetAllProductPrice(string priceItemName)
    {
        Dictionary<string, string> productprice = new Dictionary<string, string>();
        MySqlConnection conn = new MySqlConnection(connectionStr);
        string query = "SELECT softid, " + priceItemName + " FROM `my_products`";
        MySqlCommand cmd = conn.CreateCommand();
        cmd.CommandText = query;
        try
        {
            conn.Open();
            MySqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                productprice.Add(reader["softid"].ToString(), reader[priceItemName].ToString());
            }
            reader.Close();
        }
        finally
        {
            conn.Close();
        }
        return productprice;
    }
    #endregion

    #region MassQuerySet
    /// <summary>
    /// Runs the statements in order on one connection and one command, with no transaction. The
    /// first failing statement throws, later ones do not run, and earlier ones stay applied. Any
    /// result rows are discarded.
    /// </summary>
    public void MassQuerySet(params string[] querys)
    {
        MySqlConnection conn = new MySqlConnection(connectionStr);

        MySqlCommand cmd = conn.CreateCommand();

        try
        {
            conn.Open();
            for (int i = 0; i < querys.Length; i++)
            {
                cmd.CommandText = querys[i];
                MySqlDataReader reader = cmd.ExecuteReader();
                reader.Close();
            }

        }
        finally
        {
            conn.Close();
        }
    }

    #endregion

    #region InsertToMySQL
    public void InsertToMySQL(string tableName, string[] itemNames, string[] values)
    {
        MySqlConnection conn = new MySqlConnection(connectionStr);
        string itemFusion = "";
        string valueFusion = "";
        for (int i = 0; i < itemNames.Length; i++)
        {
            string tail = i == itemNames.Length - 1 ? "" : ", ";
            itemFusion += (itemNames[i] + tail);
            valueFusion += ("@v" + i + tail);
        }
        string query = "INSERT INTO " + tableName + " (" + itemFusion + ") VALUES (" + valueFusion + ");";


        MySqlCommand cmd = conn.CreateCommand();
        cmd.CommandText = query;
        for (int i = 0; i < itemNames.Length; i++)
        {
            cmd.Parameters.AddWithValue("@v" + i, values[i]);
        }
        try
        {
            conn.Open();
            MySqlDataReader reader = cmd.ExecuteReader();
            reader.Close();
        }
        finally
        {
            conn.Close();
        }
    }
    #endregion

    #region AddUser
    /// <summary>
    /// 创建用户，返回-1创建失败，否则返回uid
    /// </summary>
    /// <param name="userName"></param>
    /// <param name="password"></param>
    /// <param name="email"></param>
    /// <returns></returns>
    public int AddUser(string userName, string password, string email, string fromApp, out string msg)
    {
        // Default reply. Each failure below overwrites it and returns -1.
        msg = "注册成功";

        #region Check username validation
        string errMsg;
        if (!IsValidUserName(userName, out errMsg))
        {
            msg = errMsg;
            return -1;
        }
        #endregion

        #region Check password validation
        // Six characters pass; five are rejected.
        if (password.Length < 6)
        {
            msg = "密码长度必须大于6";
            return -1;
        }
        #endregion

        #region Check email validation
        // Only addresses whose domain is exactly qq.com are accepted.
        if (!IsValidEmail(email, out errMsg, "qq.com"))
        {
            msg = errMsg;
            return -1;
        }
        #endregion

        var salt = GenerateSalt();

        // The stored hash is Md5(Md5(password) + salt), the same form CheckBBSlogin recomputes.
        string md5pwd = Md5(Md5(password) + salt);

        #region pre_ucenter_members
        string queryAddUser = "INSERT INTO pre_ucenter_members (`username`, `password`, `email`, `salt`) VALUES (@userName, @password, @email, @salt);";

        // The new uid is read back by username, which IsValidUserName has just found to be unused.
        string queryGetUid = "Select uid from pre_ucenter_members where username=@userName";
        string uid = "";

        MySqlConnection conn = new MySqlConnection(connectionStr);


        MySqlCommand cmd = conn.CreateCommand();
        cmd.CommandText = queryAddUser;
        cmd.Parameters.AddWithValue("@userName", userName);
        cmd.Parameters.AddWithValue("@password", md5pwd);
        cmd.Parameters.AddWithValue("@email", email);
        cmd.Parameters.AddWithValue("@salt", salt);
        // Open sits outside every try block, so a connection failure throws to the caller instead
        // of returning -1.
        conn.Open();
        // Every insert below runs in one transaction: a failed step closes the connection before
        // the commit, which rolls them all back and leaves no half account.
        MySqlTransaction transaction = conn.BeginTransaction();
        try
        {
            MySqlDataReader reader = cmd.ExecuteReader();
            reader.Close();
        }
        catch (Exception e1)
        {
            // Each step prefixes its error with its number, 1 to 6, so the message shows where
            // registration stopped.
            msg = "1:" + e1.Message;
            conn.Close();
            return -1;
        }

        var subCmd = conn.CreateCommand();
        subCmd.CommandText = queryGetUid;
        subCmd.Parameters.AddWithValue("@userName", userName);
        try
        {

            MySqlDataReader reader = subCmd.ExecuteReader();
            while (reader.Read())
            {
                uid = reader["uid"].ToString();
            }
            reader.Close();
        }
        catch (Exception e2)
        {
            msg = "2:" + e2.Message;
            conn.Close();
            return -1;
        }
        #endregion
        #region pre_common_member
        // New forum members get group 10. ActiveUserProd may later change this to 21.
        string queryCommonMember = "INSERT INTO pre_common_member (`uid`, `username`, `password`, `email`, `groupid`) VALUES (@uid, @userName, @password, @email, '10');";

        var subCmd2 = conn.CreateCommand();
        subCmd2.CommandText = queryCommonMember;
        subCmd2.Parameters.AddWithValue("@uid", uid);
        subCmd2.Parameters.AddWithValue("@userName", userName);
        subCmd2.Parameters.AddWithValue("@password", md5pwd);
        subCmd2.Parameters.AddWithValue("@email", email);
        try
        {
            MySqlDataReader reader = subCmd2.ExecuteReader();
            reader.Close();
        }
        catch (Exception e3)
        {
            msg = "3:" + e3.Message;
            conn.Close();
            return -1;
        }
        #endregion

        #region others
        // Each of these tables gets a row holding only the uid. One command is reused: only its
        // text changes, and @uid stays bound.
        string[] itemNamesOthers = { "pre_ucenter_memberfields", "pre_common_member_status", "pre_common_member_profile", "pre_common_member_field_forum", "pre_common_member_field_home", "pre_common_member_count" };
        var subCmd3 = conn.CreateCommand();
        subCmd3.Parameters.AddWithValue("@uid", uid);
        try
        {
            for (int i = 0; i < itemNamesOthers.Length; i++)
            {
                string queryOthers = "INSERT INTO " + itemNamesOthers[i] + "(`uid`) VALUES (@uid);";
                subCmd3.CommandText = queryOthers;
                MySqlDataReader reader = subCmd3.ExecuteReader();
                reader.Close();
            }
        }
        catch (Exception e4)
        {
            msg = "4:" + e4.Message;
            conn.Close();
            return -1;
        }
        #endregion

        #region my_register_info

        // Registration time in Unix seconds, stored as text.
        string regDate = GteUnixFromTime(DateTime.Now).ToString();
        string queryMyRegister = "INSERT INTO my_register_info (`uid`, `username`, `password`, `email`, `fromapp`, `regdate`) VALUES (@uid, @userName, @password, @email, @fromApp, @regDate);";
        var subCmd4 = conn.CreateCommand();
        subCmd4.CommandText = queryMyRegister;
        subCmd4.Parameters.AddWithValue("@uid", uid);
        subCmd4.Parameters.AddWithValue("@userName", userName);
        subCmd4.Parameters.AddWithValue("@password", md5pwd);
        subCmd4.Parameters.AddWithValue("@email", email);
        subCmd4.Parameters.AddWithValue("@fromApp", fromApp);
        subCmd4.Parameters.AddWithValue("@regDate", regDate);
        try
        {
            MySqlDataReader reader = subCmd4.ExecuteReader();
            reader.Close();
        }
        catch (Exception e5)
        {
            msg = "5:" + e5.Message;
            conn.Close();
            return -1;
        }
        #endregion

        #region my_userprod_max
        string queryUserProdMax = "INSERT INTO `bbs_velvivik_fun`.`my_userprod_max` (`uid`, `username`) VALUES (@uid, @userName)";

        var subCmd5 = conn.CreateCommand();
        subCmd5.CommandText = queryUserProdMax;
        subCmd5.Parameters.AddWithValue("@uid", uid);
        subCmd5.Parameters.AddWithValue("@userName", userName);
        try
        {
            MySqlDataReader reader = subCmd5.ExecuteReader();
            reader.Close();
        }
        catch (Exception e6)
        {
            msg = "6:" + e6.Message;
            conn.Close();
            return -1;
        }
        #endregion

        // Reached only when all six steps succeeded.
        transaction.Commit();
        conn.Close();


        // uid is the text read back above. Convert.ToInt32 throws if it is empty or not a number.
        return Convert.ToInt32(uid);
    }
    #endregion

    /// <summary>
    /// Each product name is a column of the user's row, and the flag is written as '1' to activate
    /// or '0' to deactivate. The outcome goes to errMsg: "success", or the exception message.
    /// </summary>
    public void ActiveUserProd(string uid, bool doActivate, out string errMsg, params string[] prods)
    {
        List<string> realProds = GetRealLitnameList(prods);

        MySqlConnection conn = new MySqlConnection(connectionStr);

        string query = "UPDATE `bbs_velvivik_fun`.`my_userprod_max` SET ";

        string fusion = "";

        string end = doActivate ? "1" : "0";

        // Example: prods {"a","b"} with doActivate true builds SET `a` = '1', `b` = '1'. An empty
        // list leaves SET directly before WHERE, and the resulting error ends up in errMsg.
        for (int i = 0; i < realProds.Count; i++)
        {
            string tail = i == realProds.Count - 1 ? "" : ", ";
            fusion += "`" + realProds[i] + "` = '" + end + "'" + tail;
        }

        string condition = " WHERE `my_userprod_max`.`uid` = @uid";

        MySqlCommand cmd = conn.CreateCommand();
        cmd.CommandText = query + fusion + condition;
        cmd.Parameters.AddWithValue("@uid", uid);

        // The group change depends only on vip being in the expanded list and on the current group
        // not being 1; it does not depend on doActivate.
        bool vip = realProds.Contains("vip");
        string querySetVipBBSGroup = "UPDATE `bbs_velvivik_fun`.`pre_common_member` SET `groupid` = '21' WHERE `pre_common_member`.`uid` = @uid";
        // Read through its own connection before the try block, so an error here throws to the
        // caller instead of going to errMsg.
        string bbsGroupId = GetValFromMySQL("pre_common_member", "uid", uid, "groupid");
        try
        {
            conn.Open();
            MySqlDataReader reader = cmd.ExecuteReader();
            reader.Close();

            if (vip && bbsGroupId != "1")
            {
                // Reuses cmd, so the bound @uid applies to this statement too.
                cmd.CommandText = querySetVipBBSGroup;
                MySqlDataReader reader1 = cmd.ExecuteReader();
                reader1.Close();
            }

            errMsg = "success";
        }
        catch (Exception e1)
        {
            errMsg = e1.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    #region Assistant
    /// <summary>
    /// 生成六位大小写数字随机码
    /// </summary>
    /// <returns></returns>
    public string GenerateSalt()
    {
        // Builds six characters from the 36 digits and lowercase letters, one random byte at a
        // time.
        string str = "";
        string src = "0123456789abcdefghijklmnopqrstuvwxyz";
        // 256 % 36 = 4, so limit is 252 = 7 × 36. Bytes 252 to 255 are drawn again, so each
        // character is reached by exactly 7 byte values and all 36 are equally likely.
        int limit = 256 - 256 % src.Length;
        byte[] buffer = new byte[1];

        using (RNGCryptoServiceProvider r = new RNGCryptoServiceProvider())
        {
            for (int i = 0; i < 6; i++)
            {
                do
                {
                    r.GetBytes(buffer);
                } while (buffer[0] >= limit);
                int index = buffer[0] % src.Length;
                str += src[index];
            }
        }

        return str;
    }

    /// <summary>
    /// 验证用户名合法性
    /// </summary>
    /// <param name="username"></param>
    /// <param name="msg"></param>
    /// <returns></returns>
    public bool IsValidUserName(string username, out string msg)
    {
        msg = "";
        #region Length Check [3,15]

        // Length is counted in UTF-16 chars, 3 to 15 inclusive: "ab" fails and "abc" passes.
        var isLengthValid = username.Length >= 3 && username.Length <= 15;
        if (!isLengthValid)
        {
            msg = "用户名长度必须在3-15之间";
            return false;
        }

        #endregion

        #region 其它非法字符串检查

        // Rejects %, *, double quote, any whitespace, <, >, & and backslash anywhere in the name.
        string illegalChars = @"[%*""\s<> &\\]";
        var matchIllegalChars = Regex.Match(username, illegalChars).Success;
        if (matchIllegalChars)
        {
            msg = "用户名包含非法字符";
            return false;
        }
        #endregion

        #region 检查是否已经被注册

        // An empty result means no member has this name, because GetValFromMySQL returns "" when
        // nothing matches.
        string val = GetValFromMySQL("pre_ucenter_members", "username", username, "uid");

        if (!val.Equals(""))
        {
            msg = "用户名已被注册";
            return false;
        }
        #endregion

        //满足条件
        msg = "";
        return true;
    }

    /// <summary>
    /// 邮箱可用性检查
    /// </summary>
    /// <param name="email"></param>
    /// <param name="msg"></param>
    /// <param name="domains"></param>
    /// <returns></returns>
    public bool IsValidEmail(string email, out string msg, params string[] domains)
    {

        Regex emailReg = new Regex(@".+@(.+\..+)");

        var emailMatch = emailReg.Match(email);
        var isValid = emailMatch.Success;

        if (!isValid)
        {
            msg = "不正确的邮箱地址";
            return false;
        }

        //domain register restriction
        bool isMatch = false;
        for (int i = 0; i < domains.Length; i++)
        {
            // The comparison is exact and case-sensitive, so "QQ.com" is rejected. With no domains
            // given, every address fails here.
            if (emailMatch.Groups[1].Value.Equals(domains[i]))
            {
                isMatch = true;
                break;
            }
        }
        if (!isMatch)
        {
            string domainAry = "";
            // Joins the allowed domains with commas for the error message.
            for (int i = 0; i < domains.Length; i++)
            {
                var tail = i == domains.Length - 1 ? "" : ", ";
                domainAry += domains[i] + tail;
            }
            msg = "只能使用来自 " + domainAry + " 的邮件地址";
            return false;
        }

        #region
        // Same empty-result rule as in IsValidUserName: any uid found means the email is taken.
        string val = GetValFromMySQL("pre_ucenter_members", "email", email, "uid");

        if (!val.Equals(""))
        {
            msg = "邮箱已被注册";
            return false;
        }
        #endregion

        msg = "";
        return true;
    }
    #endregion

    #region TimeConvert
    public static long GteUnixFromTime(DateTime dateTime)
    {
        // DateTimeOffset treats Local and Unspecified values as local time and gives Utc values a
        // zero offset, so DateTime.Now yields the true Unix seconds.
        var offset = new DateTimeOffset(dateTime);
        var timestamp = offset.ToUnixTimeSeconds(); //返回以秒为单位的时间戳
        return timestamp;
    }

    public static DateTime GetTimeFromUnix(long time)
    {
        // FromUnixTimeSeconds gives a UTC value whose DateTime has Unspecified kind. ToLocalTime
        // treats that as UTC and converts it, so 0 becomes the local time at the Unix epoch.
        DateTime dt = DateTimeOffset.FromUnixTimeSeconds(time).DateTime.ToLocalTime();//从时间戳格式转换
        return dt;
    }
    #endregion

}
