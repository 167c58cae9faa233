using Abp.Domain.Entities;
using Saas.Tenants.File.Share;

namespace Mirero.BillFiles
{
    /// <summary>
    /// 存储的文件记录, IsDeleted 为 true 表示文件尚未就绪
    /// </summary>
    public class BillRelationFileEntity : RelationFile, ISoftDelete
    {
        public BillRelationFileEntity()
        {
        }

        public BillRelationFileEntity(RelationFile relationFile)
        {
            Id = relationFile.Id;
            TenantId = relationFile.TenantId;
            BillId = relationFile.BillId;
            BillType = relationFile.BillType;
            BillName = relationFile.BillName;
            OssKey = relationFile.OssKey;
            Path = relationFile.Path;
            FileName = relationFile.FileName;
            FileSize = relationFile.FileSize;
            IsDir = relationFile.IsDir;
        }

        public virtual bool IsDeleted { get; set; }
    }
}
