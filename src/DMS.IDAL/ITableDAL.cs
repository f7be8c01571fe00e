namespace DMS.IDAL
{
    /// <summary>
    /// 数据表访问接口，暂无操作
    /// </summary>
    public interface ITableDAL
    {
    }
}
