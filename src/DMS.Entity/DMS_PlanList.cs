/*
 * One plan item under the plan whose id is parentID.
 */
namespace DMS.Entity
{
    /// <summary>
    /// 计划
    /// </summary>
    public class DMS_PlanList
    {
        public int id { get; set; }
        public string planname { get; set; }
        public int parentID { get; set; }
        public string plantitle { get; set; }
        public string plantext { get; set; }
        public string createdate { get; set; }
        public string modifydate { get; set; }
        /// <summary>
        /// 1 means no time limit and 2 means timed by the start date, as the listed labels show.
        /// </summary>
        public int tasklimit { get; set; }
        public string taskstartdate { get; set; }
        public string taskenddate { get; set; }
        public string warnbefortime { get; set; }
        public int majorlevel { get; set; }
        public int urgentlevel { get; set; }
        /// <summary>
        /// The tests read 1 as daily, 3 as workdays, 5 as weekly and 7 as monthly.
        /// </summary>
        public int execfreq { get; set; }
        public string execday { get; set; }
        /// <summary>
        /// 0 is not done, 1 is done.
        /// </summary>
        public int planstatus { get; set; }
        public string attachmentname { get; set; }
    }
}
