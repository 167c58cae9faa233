/*
 * Plain data holder pairing an optional tenant id with a file id.
 */
namespace Saas.Tenants.File.Share.Dto
{
    public class CallBackBodyDto
    {
        public virtual int? TenantId { get; set; }

        public virtual long FileId { get; set; }
    }
}
