/*
 * RelationFile plus the upload policy filled in by the management layer and the expiry requested
 * for it.
 */
using Saas.Aliyun.Oss.Dtos;
using System;

namespace Saas.Tenants.File.Share.Do
{

    public class RelationFileDo : RelationFile
    {
        public virtual PolicyTokenDto PolicyRequest { get; set; }

        /// <summary>
        /// 政策签名过期时间
        /// </summary>
        public DateTime PolicyExpireDate { get; set; }
    }
}
