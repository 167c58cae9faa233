using Abp.Domain.Entities;
using Saas.Tenants.File.Share;

namespace Mirero.Framework.BillFiles
{
    /// <summary>
    /// 文件与流程目标的关联记录
    /// </summary>
    public class FileLinkTargetEntity : Entity<long>
    {
        public FileLinkTargetEntity()
        {
        }

        public FileLinkTargetEntity(FlowRelation flowRelation)
        {
            FileId = flowRelation.FileId;
            FlowId = flowRelation.FlowId;
            TargetId = flowRelation.TargetId;
        }

        public virtual long FileId { get; set; }

        public virtual long FlowId { get; set; }

        public virtual long TargetId { get; set; }
    }
}
