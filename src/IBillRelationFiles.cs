/*
 * Contract for the bill-file operations of BillRelationFiles; ReUpLoadAsync is not part of it, so
 * callers holding only this interface cannot reach it.
 */
using Saas.Tenants.File.Share.Do;
using Saas.Tenants.File.Share.Dto;
using System.Threading.Tasks;

namespace Saas.Tenants.File
{
    public interface IBillRelationFiles
    {
        bool FileBlockedExtension(string fileName);

        Task<BillFileDto> MoveAsync(long id, string path);

        [System.Obsolete]
        Task<BillFileDto> GetAsync(long fileId);

        Task<UpLoadSignatureDot> UpLoadAsync(UpLoadBillFileDto dto);

        Task<RelationFileDo> CreateDic(UpLoadBillFileDto dto);

        Task<string> DownUrlAsync(long fileId, System.DateTime expireDate);

        Task DeleteAsync(long fileId);

        Task<TenantFilesUseSizeDot> GetTenantFilesUseSizeAsync();
    }
}
