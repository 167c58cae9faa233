/*
 * ABP module that registers this assembly's services by convention and, after every module has
 * initialized, applies the TenantFile settings from IConfiguration to the options singleton.
 */
using Abp.Modules;
using Abp.Reflection.Extensions;
using Mirero.EntityFrameworkCore;
using Saas.Aliyun.Oss;
using Saas.Caih.Oss;
using Microsoft.Extensions.Configuration;
using Saas.BillsForest;

namespace Saas.Tenants.File
{
    [DependsOn(
         typeof(SaasAliyunOssModule),
         typeof(SaasCaihOssModule),
         typeof(SaasBillsForestModule)
        )]
    public class SaasTenantFileModule : AbpModule
    {
        protected readonly IConfiguration _appConfiguration;

        public SaasTenantFileModule(IConfiguration configuration)
        {
            _appConfiguration = configuration;
        }

        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(SaasTenantFileModule).GetAssembly());
        }

        public override void PostInitialize()
        {
            // The options constructor has already read AppSettings. DefaultProvider is overwritten
            // even when the key is missing, becoming null, while blocked extensions are only added
            // to the existing set.
            var options = IocManager.Resolve<SaasTenantFileOptions>();

            options.DefaultProvider = _appConfiguration["TenantFile:OssDefaultProvider"];
            options.ReloadBlockedExtensions(_appConfiguration["TenantFile:OssBlockedExtensions"]);
        }
    }
}
