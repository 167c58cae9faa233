using System;
using System.Threading.Tasks;
using Saas.Tenants.File.Share;
using Saas.Tenants.File.Share.Do;

namespace Saas.Tenants.File.Domain
{
    public interface IBillRelationFileManagement
    {
       
        /// <summary>
        /// 搬运文件
        /// </summary>
        /// <param name="id"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        Task<RelationFile> MoveAsync(long id,string path);

        /// <summary>
        ///     建立文件信息记录(返回Id字段)
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        Task<RelationFileDo> CreateAsync(RelationFileDo entityDo);

        /// <summary>
        /// 建立文件夹
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        Task<RelationFileDo> CreateDicAsync(RelationFileDo entityDo);

        /// <summary>
        ///     计算文件签名
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        RelationFileDo BuildSignature(RelationFileDo entityDo);

        /// <summary>
        /// 修改文件信息
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        Task<RelationFileDo> UpdateAsync(RelationFileDo entityDo);

        /// <summary>
        ///     创建外网下载链接
        /// </summary>
        /// <param name="ossKey"></param>
        /// <param name="expireDate">链接过期时间</param>
        /// <returns></returns>
        string BuildDownUrl(string ossKey, DateTime expireDate);

        /// <summary>
        ///     删除文件(及签名)
        ///     先删除签名 如果失败则回滚删除文件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task DeleteAsync(long id);

        /// <summary>
        ///     文件就绪
        ///     更新状态为1  启用文件超期检测（3小时）
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        Task FileReadyAsync(long fileId);

        /// <summary>
        /// 获取租户文件总大小
        /// </summary>
        /// <returns></returns>
        long GetSumTenantFilesSize();
    }
}
