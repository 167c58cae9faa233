/*
 * Carries the summed size returned by GetTenantFilesUseSizeAsync.
 */
namespace Saas.Tenants.File.Share.Dto
{
    public class TenantFilesUseSizeDot
    {
        public virtual long UseSize { get; set; }
    }
}
