/*
 * Singleton holding the default storage provider name and the blocked extensions. The constructor
 * seeds both from AppSettings, falling back to 'Aliyun' and an empty list.
 */
using Abp.Configuration.Startup;
using Abp.Extensions;
using Abp.Dependency;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Saas.Tenants.File
{
    public class SaasTenantFileOptions : ISingletonDependency
    {
        internal const string OssDefaultProvider = "TenantFile.OssDefaultProvider";
        internal const string OssBlockedExtensions = "TenantFile.OssBlockedExtensions";
        public IAbpStartupConfiguration AbpStartupConfiguration { get; }

        public SaasTenantFileOptions(IAbpStartupConfiguration abpStartupConfiguration)
        {
            AbpStartupConfiguration = abpStartupConfiguration;

            DefaultProvider = GetDefaultProvider();
            ReloadBlockedExtensions(GetBlockedExtensions());
        }

        private string GetDefaultProvider()
        {
            return ConfigurationManager.AppSettings[OssDefaultProvider] ?? "Aliyun";
        }

        private string GetBlockedExtensions()
        {
            return ConfigurationManager.AppSettings[OssBlockedExtensions] ?? "";
        }

        /// <summary>
        /// Splits on commas, trims each item and prefixes a dot, so 'exe, bat' adds '.exe' and
        /// '.bat', while '.exe' would become '..exe'. The set is never cleared, and the HashSet
        /// ignores repeated entries.
        /// </summary>
        public void ReloadBlockedExtensions(string blockedExtensions)
        {
            if (blockedExtensions == null)
            {
                return;
            }

            foreach (var fileExtension in blockedExtensions.Split(',').ToList())
            {
                BlockedExtensions.Add("." + fileExtension.Trim());
            }
        }

        /// <summary>
        /// The initializer runs before the constructor body, so the constructor's reload has a set
        /// to add to.
        /// </summary>
        public virtual HashSet<string> BlockedExtensions { get; protected set; } = new HashSet<string>();

        /// <summary>
        /// 默认提供者
        /// </summary>
        public virtual string DefaultProvider { get; set; }
    }
}
