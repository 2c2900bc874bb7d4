/*
 * Keeps the collected creators in the FinderData table of a SQLite database file in the program's
 * folder, created when missing. The table has a column for each FinderData property.
 */
using DYHelper.Model.Tabbles;
using Microsoft.Data.Sqlite;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace 启动程序.Service.WeiXin
{
    public class FinderService
    {
        /// <summary>
        /// Pooling is off, so each Open makes a new connection to finder.db. The using blocks in
        /// Get and Add close that connection when the call ends.
        /// </summary>
        private static readonly string ConnectionString = "Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "finder.db") + ";Pooling=False";
        /// <summary>
        /// These reflected properties, including the inherited Finder ones, set the column list,
        /// its order and the parameter names for the CREATE, the read mapping and the INSERT.
        /// </summary>
        private static readonly PropertyInfo[] Columns = typeof(FinderData).GetProperties();
        private static readonly string ColumnNames = string.Join(", ", Columns.Select(c => c.Name));

        static FinderService()
        {
            // This runs once before the first FinderService is made, so the SQLite provider is
            // ready before any Open call.
            SQLitePCL.Batteries_V2.Init();
        }

        private SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection(ConnectionString);
            conn.Open();
            SqliteCommand cmd = conn.CreateCommand();
            // Every Open runs this, so the table exists before any SELECT or INSERT. The columns
            // have no declared types. The key makes openfinderid unique per row.
            cmd.CommandText = $"CREATE TABLE IF NOT EXISTS FinderData ({ColumnNames}, PRIMARY KEY (openfinderid))";
            cmd.ExecuteNonQuery();
            return conn;
        }

        /// <summary>
        /// The stored row of this creator, or null when it has not been collected.
        /// </summary>
        public FinderData Get(string openfinderid)
        {
            using (SqliteConnection conn = this.Open())
            {
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT * FROM FinderData WHERE openfinderid = $openfinderid";
                cmd.Parameters.AddWithValue("$openfinderid", openfinderid);
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        return null;
                    }
                    FinderData row = new FinderData();
                    foreach (PropertyInfo c in Columns)
                    {
                        // A NULL column leaves the property at its default. Other values are
                        // converted to the property type; for example, a stored 1 read for
                        // canInvoice becomes true.
                        if (reader[c.Name] != DBNull.Value)
                        {
                            c.SetValue(row, Convert.ChangeType(reader[c.Name], c.PropertyType));
                        }
                    }
                    return row;
                }
            }
        }

        public string Add(FinderData row)
        {
            using (SqliteConnection conn = this.Open())
            {
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = $"INSERT INTO FinderData ({ColumnNames}) VALUES ({string.Join(", ", Columns.Select(c => "$" + c.Name))})";
                foreach (PropertyInfo c in Columns)
                {
                    // A null property is stored as SQL NULL, which Get later skips.
                    cmd.Parameters.AddWithValue("$" + c.Name, c.GetValue(row) ?? DBNull.Value);
                }
                // One inserted row gives 保存成功 and any other count gives 保存失败. A row whose
                // openfinderid is already stored breaks the key, so ExecuteNonQuery throws
                // instead.
                return cmd.ExecuteNonQuery() == 1 ? "保存成功" : "保存失败";
            }
        }
    }
}
