// PetaPoco 的替身（stand-in）：不是 PetaPoco 本身，没有任何注册源提供它。
// 只写了本项目调用到的成员，按调用方的用法写成：把 SQL 交给配置里的 ADO.NET 提供程序（MySqlConnector），
// 每段 SQL 中的 @0、@1… 指这一段自己的参数，列按名字映射到属性并转换类型。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;

namespace PetaPoco
{
    public class Database : IDisposable
    {
        private readonly DbConnection connection;

        public Database(string connectionStringName)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[connectionStringName];
            connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            connection.Open();
        }

        public void Dispose()
        {
            connection.Dispose();
        }

        private DbCommand Command(Sql sql)
        {
            DbCommand cmd = connection.CreateCommand();
            cmd.CommandText = sql.SQL;
            for (int i = 0; i < sql.Arguments.Count; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                p.Value = sql.Arguments[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        public int Execute(string sql, params object[] args)
        {
            using (DbCommand cmd = Command(new Sql(sql, args)))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public List<T> Fetch<T>(string sql, params object[] args)
        {
            return Fetch<T>(new Sql(sql, args));
        }

        /// <summary>
        /// Unlike PetaPoco, whose Query yields rows lazily, this stub reads every row into a list
        /// before returning.
        /// </summary>
        public IEnumerable<T> Query<T>(string sql, params object[] args)
        {
            return Fetch<T>(sql, args);
        }

        private List<T> Fetch<T>(Sql sql)
        {
            List<T> list = new List<T>();
            using (DbCommand cmd = Command(sql))
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    T item = Activator.CreateInstance<T>();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // GetProperty matches the column name case-sensitively, whereas PetaPoco
                        // maps columns to properties ignoring case.
                        var prop = typeof(T).GetProperty(reader.GetName(i));
                        if (prop == null || reader.IsDBNull(i)) continue;
                        prop.SetValue(item, Convert.ChangeType(reader.GetValue(i), prop.PropertyType));
                    }
                    list.Add(item);
                }
            }
            return list;
        }

        public Page<T> Page<T>(long page, long itemsPerPage, string sql, params object[] args)
        {
            return Page<T>(page, itemsPerPage, new Sql(sql, args));
        }

        public Page<T> Page<T>(long page, long itemsPerPage, Sql sql)
        {
            Page<T> result = new Page<T>();
            result.CurrentPage = page;
            result.ItemsPerPage = itemsPerPage;
            // The count query wraps the whole SQL, ORDER BY included, whereas PetaPoco removes
            // ORDER BY from its count query.
            using (DbCommand cmd = Command(new Sql("select count(*) from (" + sql.SQL + ") t", sql.Arguments.ToArray())))
            {
                result.TotalItems = Convert.ToInt64(cmd.ExecuteScalar());
            }
            result.TotalPages = (result.TotalItems + itemsPerPage - 1) / itemsPerPage;
            result.Items = Fetch<T>(new Sql(sql.SQL + " limit " + (page - 1) * itemsPerPage + "," + itemsPerPage, sql.Arguments.ToArray()));
            return result;
        }
    }

    public class Page<T>
    {
        public long CurrentPage { get; set; }
        public long ItemsPerPage { get; set; }
        public long TotalPages { get; set; }
        public long TotalItems { get; set; }
        public List<T> Items { get; set; }
    }

    public class Sql
    {
        private readonly StringBuilder text = new StringBuilder();
        public readonly List<object> Arguments = new List<object>();

        public Sql() { }

        public Sql(string sql, params object[] args)
        {
            Append(sql, args);
        }

        public static Sql Builder
        {
            get { return new Sql(); }
        }

        public string SQL
        {
            get { return text.ToString(); }
        }

        // 把本段的 @n 改名为整条语句中的 @p(已有参数数+n)
        public Sql Append(string sql, params object[] args)
        {
            int offset = Arguments.Count;
            text.Append(text.Length > 0 ? " " : "").Append(Regex.Replace(sql, @"@(\d+)", m => "@p" + (offset + int.Parse(m.Groups[1].Value))));
            Arguments.AddRange(args);
            return this;
        }

        public Sql Append(Sql sql)
        {
            return Append(Regex.Replace(sql.SQL, @"@p(\d+)", "@$1"), sql.Arguments.ToArray());
        }
    }
}
