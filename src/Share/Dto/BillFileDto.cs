/*
 * Read model for a bill-attached file, copied field by field from the stored RelationFile by
 * MoveAsync and GetAsync, with IsDir mapped to IsDic.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using Mirero.Framework.BillFiles;

namespace Saas.Tenants.File.Share.Dto
{
    public class BillFileDto : EntityDto<long>
    {
        public virtual int? TenantId { get; set; }

        public virtual string OssKey { get; set; }

        public virtual string BillType { get; set; }

        public virtual string BillName { get; set; }

        public virtual string BillId { get; set; }

        public virtual string FileName { get; set; }

        public virtual long FileSize { get; set; }

        public virtual string Path { get; set; }

        public virtual bool IsDic { get; set; }
    }
}
