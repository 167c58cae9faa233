using System.Threading.Tasks;
using Abp.Domain;
using Saas.Tenants.File.Share;

namespace Saas.Tenants.File.Repositories
{
    /// <summary>
    /// Persistence for file records. State is a status flag, where 0 means not ready and
    /// FileReadyAsync moves a record toward ready.
    /// </summary>
    public interface IRelationFileRepository
    {
        /// <summary>
        /// 获取一个文件记录
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        Task<RelationFile> GetAsync(long fileId);

        /// <summary>
        /// 删除文件记录
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        Task DeleteAsync(long fileId);

        /// <summary>
        /// 将文件状态设置为0
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        Task SetNotReadyAsync(long fileId);

        /// <summary>
        /// 插入文件记录 并返回Id
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        Task<long> InsertAndGetIdAsync(RelationFile entity);

        /// <summary>
        /// 修改文件信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        Task<RelationFile> UpdateAsync(RelationFile entity);

        /// <summary>
        /// 通过文件id读取文件记录
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        Task<RelationFile> GetNotReadyAsync(long fileId);

        /// <summary>
        /// 文件就绪
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        Task FileReadyAsync(long fileId);
    }
}
