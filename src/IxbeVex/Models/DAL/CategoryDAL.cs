/*
 * Reads category rows ordered by orderBy: top-level ones have a null pid, and others point to
 * their parent through pid. Both finders share query, which wraps the rows or a failure in a
 * resultCategory.
 */
using System;
using PetaPoco;
using IxbeVex.Models.Entity;

namespace IxbeVex.Models.DAL
{
    /// <summary>
    /// 分类持久层
    /// </summary>
    public class CategoryDAL
    {
        private const string Config = "ConnectionString";

        /// <summary>
        /// 查询所有一级分类
        /// </summary>
        public resultCategory findCategory()
        {
            return query("select * from t_category where pid is null order by orderBy");
        }


        /// <summary>
        /// 查询某个一级分类下的二级分类
        /// </summary>
        public resultCategory findCategoryByPid(string pid)
        {
            return query("select * from t_category where pid=@0 order by orderBy", pid);
        }


        private resultCategory query(string sql, params object[] args)
        {
            resultCategory result = new resultCategory();
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // An empty result still gives code 200 with an empty list; findCategory passes
                    // no args, so its SQL has no parameters.
                    result.data = db.Fetch<Category>(sql, args);
                    result.code = "200";
                    result.msg = "查询成功";
                }
            }
            catch (Exception)
            {
                // Any exception gives code 001 and null data instead of being thrown.
                result.code = "001";
                result.msg = "查询失败";
                result.data = null;
            }
            return result;
        }
    }
}
