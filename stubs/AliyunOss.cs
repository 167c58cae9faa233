// Stand-in for the Aliyun OSS client module (Saas.Aliyun.Oss), which can't be had here.
// The bucket is a local folder (settings section "AliyunOss": AccessKeyId, AccessKeySecret, Host,
// CallbackUrl, Folder); upload policies and download URLs are signed for real with HMAC-SHA1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Abp.Modules;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Saas.Aliyun.Oss.Dtos;
using Saas.Aliyun.Oss.Services;

namespace Saas.Aliyun.Oss
{
    public class SaasAliyunOssModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.Register<IOssClientService, OssClientService>();
        }
    }
}

namespace Saas.Aliyun.Oss.Dtos
{
    public class PresignedDto
    {
        public virtual string Key { get; set; }

        public virtual DateTime ExpireDate { get; set; }
    }

    public class PostPolicyDto
    {
        public virtual string Key { get; set; }

        public virtual DateTime ExpireDate { get; set; }

        public virtual long FileSize { get; set; }

        public virtual string CallbackJson { get; set; }

        public virtual Dictionary<string, string> UserMetadata { get; set; } = new Dictionary<string, string>();
    }

    public class PolicyTokenDto
    {
        public virtual string OSSAccessKeyId { get; set; }

        public virtual string Policy { get; set; }

        public virtual string Signature { get; set; }

        public virtual string Key { get; set; }

        public virtual string Host { get; set; }

        public virtual long Expire { get; set; }

        public virtual string Callback { get; set; }
    }
}

namespace Saas.Aliyun.Oss.Services
{
    public interface IOssClientService
    {
        PolicyTokenDto PostFilePolicy(PostPolicyDto dto);

        Uri GetObjectPresignedUri(PresignedDto dto);

        void DeleteObject(string key);

        long GetFilesSizerAsync(string prefix);
    }

    public class OssClientService : IOssClientService
    {
        protected readonly IConfigurationSection _settings;

        public OssClientService(IConfiguration configuration)
            : this(configuration.GetSection("AliyunOss"))
        {
        }

        protected OssClientService(IConfigurationSection settings)
        {
            _settings = settings;
        }

        public virtual PolicyTokenDto PostFilePolicy(PostPolicyDto dto)
        {
            var conditions = new List<object>();
            if (dto.FileSize > 0)
            {
                conditions.Add(new object[] { "content-length-range", 0, dto.FileSize });
            }
            conditions.Add(new[] { "eq", "$key", dto.Key });
            conditions.AddRange(dto.UserMetadata.Select(m => new Dictionary<string, string> { ["x-oss-meta-" + m.Key.ToLowerInvariant()] = m.Value }));
            string policyJson = JsonConvert.SerializeObject(new { expiration = dto.ExpireDate.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'"), conditions });
            string policy = Base64(policyJson);

            string callbackUrl = _settings["CallbackUrl"];
            string callback = string.IsNullOrEmpty(callbackUrl) || string.IsNullOrEmpty(dto.CallbackJson) ? ""
                : Base64("{\"callbackUrl\":\"" + callbackUrl + "\",\"callbackBody\":\"" + dto.CallbackJson + "\",\"callbackBodyType\":\"application/json\"}");

            return new PolicyTokenDto
            {
                OSSAccessKeyId = _settings["AccessKeyId"],
                Policy = policy,
                Signature = Sign(policy),
                Key = dto.Key,
                Host = _settings["Host"],
                Expire = new DateTimeOffset(dto.ExpireDate).ToUnixTimeSeconds(),
                Callback = callback,
            };
        }

        public virtual Uri GetObjectPresignedUri(PresignedDto dto)
        {
            long expires = new DateTimeOffset(dto.ExpireDate).ToUnixTimeSeconds();
            string signature = Sign("GET\n" + expires + "\n/" + dto.Key);
            return new Uri(_settings["Host"].TrimEnd('/') + "/" + dto.Key + "?OSSAccessKeyId=" + WebUtility.UrlEncode(_settings["AccessKeyId"])
                + "&Expires=" + expires + "&Signature=" + WebUtility.UrlEncode(signature));
        }

        public virtual void DeleteObject(string key)
        {
            if (File.Exists(ObjectPath(key)))
            {
                File.Delete(ObjectPath(key));
            }
        }

        public virtual long GetFilesSizerAsync(string prefix)
        {
            string folder = ObjectPath(prefix);
            return Directory.Exists(folder)
                ? Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length)
                : 0;
        }

        protected virtual string ObjectPath(string key)
        {
            return Path.Combine(Path.GetFullPath(_settings["Folder"]), key);
        }

        protected virtual string Sign(string text)
        {
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(_settings["AccessKeySecret"])))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        protected static string Base64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
