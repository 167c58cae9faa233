using Abp.Domain.Entities;

namespace Saas.Tenants.File.Share
{
    /// <summary>
    /// 单据关联文件记录
    /// </summary>
    public class RelationFile : Entity<long>
    {
        public virtual int? TenantId { get; set; }

        public virtual string BillId { get; set; }

        public virtual string BillType { get; set; }

        public virtual string BillName { get; set; }

        public virtual string OssKey { get; set; }

        public virtual string Path { get; set; }

        public virtual string FileName { get; set; }

        public virtual long FileSize { get; set; }

        public virtual bool IsDir { get; set; }
    }
}
