/*
 * Request to replace an existing file, identified by the inherited Id; ReUpLoadAsync takes name,
 * size, path and expiry from it.
 */
using Abp.Application.Services.Dto;
using System;
using System.Text;

namespace Saas.Tenants.File.Share.Dto
{
    public class ReUpLoadBillFileDto : EntityDto<long>
    {
        public virtual string FileName { get; set; }

        public virtual long FileSize { get; set; }

        /// <summary>
        /// 存放文件夹
        /// </summary>
        public virtual string FloderPath { get; set; }

        /// <summary>
        /// With FloderPath 'docs' and FileName 'a.pdf' this returns 'docs/a.pdf'; with no folder it
        /// returns only the file name.
        /// </summary>
        public virtual string Path()
        {
            StringBuilder stb = new StringBuilder();

            if (!string.IsNullOrEmpty(this.FloderPath))
            {
                stb.Append(this.FloderPath);
                stb.Append(TenantFileHelp.PathSplit);
            }
            stb.Append(this.FileName);
            return stb.ToString();
        }

        /// <summary>
        /// The default is ten minutes after construction, in local time.
        /// </summary>
        public DateTime PolicyExpireDate { get; set; } = DateTime.Now.AddMinutes(10);
    }
}
