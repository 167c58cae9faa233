// Stand-in for the Caih OSS client module (Saas.Caih.Oss), which can't be had here.
// Like the Aliyun stand-in, whose signing it reuses, the bucket is a local folder (settings section
// "CaihOss": AccessKeyId, AccessKeySecret, Host, Folder); its upload policies carry no callback.
using System;
using System.Threading.Tasks;
using Abp.Modules;
using Microsoft.Extensions.Configuration;
using Saas.Aliyun.Oss.Dtos;
using Saas.Aliyun.Oss.Services;
using Saas.Caih.Oss.Services;

namespace Saas.Caih.Oss
{
    public class SaasCaihOssModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.Register<ICaihOssClientService, CaihOssClientService>();
        }
    }
}

namespace Saas.Caih.Oss.Services
{
    public interface ICaihOssClientService
    {
        string GetObjectPresignedUri(string key, DateTime expireDate);

        Task DeleteObjectAsync(string key);

        PolicyTokenDto PostFilePolicy(string key, DateTime expireDate, int? tenantId);
    }

    public class CaihOssClientService : OssClientService, ICaihOssClientService
    {
        public CaihOssClientService(IConfiguration configuration)
            : base(configuration.GetSection("CaihOss"))
        {
        }

        public virtual string GetObjectPresignedUri(string key, DateTime expireDate)
        {
            return GetObjectPresignedUri(new PresignedDto { Key = key, ExpireDate = expireDate }).ToString();
        }

        public virtual Task DeleteObjectAsync(string key)
        {
            DeleteObject(key);
            return Task.CompletedTask;
        }

        public virtual PolicyTokenDto PostFilePolicy(string key, DateTime expireDate, int? tenantId)
        {
            var dto = new PostPolicyDto { Key = key, ExpireDate = expireDate };
            if (tenantId.HasValue)
            {
                dto.UserMetadata.Add("Tenant", tenantId.ToString());
            }
            return PostFilePolicy(dto);
        }
    }
}
