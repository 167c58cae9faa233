using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Abp.Modules;
using Abp.TestBase;
using Castle.MicroKernel.Registration;
using Microsoft.Extensions.Configuration;
using Mirero.EntityFrameworkCore;
using Saas.Tenants.File.Share.Dto;

namespace Saas.Tenants.File.Tests
{
    [DependsOn(typeof(SaasTenantFileModule), typeof(MireroEntityFrameworkCoreModule), typeof(AbpTestBaseModule))]
    public class TenantFileTestModule : AbpModule
    {
        public override void PreInitialize()
        {
            Configuration.MultiTenancy.IsEnabled = true;
        }
    }

    /// <summary>
    /// Boots the module with in-memory settings, a temporary folder as the bucket, and tenant 5 signed in.
    /// </summary>
    public abstract class TenantFileTestBase : AbpIntegratedTestBase<TenantFileTestModule>
    {
        protected string Bucket { get; private set; }

        protected virtual string Provider => "Aliyun";

        protected virtual string CallbackUrl => "";

        protected TenantFileTestBase()
        {
            AbpSession.TenantId = 5;
        }

        protected override void PreInitialize()
        {
            Bucket = Path.Combine(Path.GetTempPath(), "tenant-file-tests", Guid.NewGuid().ToString("N"));
            var settings = new Dictionary<string, string>
            {
                ["TenantFile:OssDefaultProvider"] = Provider,
                ["TenantFile:OssBlockedExtensions"] = "exe, bat",
                ["AliyunOss:AccessKeyId"] = "aliyun-id",
                ["AliyunOss:AccessKeySecret"] = "aliyun-secret",
                ["AliyunOss:Host"] = "http://localhost:9000/aliyun",
                ["AliyunOss:CallbackUrl"] = CallbackUrl,
                ["AliyunOss:Folder"] = Path.Combine(Bucket, "aliyun"),
                ["CaihOss:AccessKeyId"] = "caih-id",
                ["CaihOss:AccessKeySecret"] = "caih-secret",
                ["CaihOss:Host"] = "http://localhost:9000/caih",
                ["CaihOss:Folder"] = Path.Combine(Bucket, "caih"),
                ["Bills:0:BillId"] = "B1",
                ["Bills:0:BillType"] = "Sale_Order",
                ["Bills:0:BillName"] = "销售订单",
                ["Bills:0:Targets:0:Id"] = "11",
                ["Bills:0:Targets:0:FlowId"] = "100",
                ["Bills:0:Targets:1:Id"] = "12",
                ["Bills:0:Targets:1:FlowId"] = "101",
            };
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
            LocalIocManager.IocContainer.Register(Component.For<IConfiguration>().Instance(configuration));
        }

        protected IBillRelationFiles Files => Resolve<IBillRelationFiles>();

        protected async Task<T> InUowAsync<T>(Func<Task<T>> call)
        {
            T result = default;
            await WithUnitOfWorkAsync(async () => result = await call());
            return result;
        }

        protected Task<UpLoadSignatureDot> UploadAsync(string billType = "Sale_Order", string billId = "B1")
        {
            return InUowAsync(() => Files.UpLoadAsync(new UpLoadBillFileDto
            {
                BillId = billId,
                BillType = billType,
                BillName = "销售订单",
                FileName = "a.txt",
                FileSize = 3,
                FloderPath = "/docs",
            }));
        }

        /// <summary>
        /// Puts an object into the bucket's folder, as the client's direct upload would.
        /// </summary>
        protected string PutObject(string store, string key, int size)
        {
            string path = Path.Combine(Bucket, store, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllBytes(path, new byte[size]);
            return path;
        }

        public override void Dispose()
        {
            base.Dispose();
            if (Directory.Exists(Bucket))
            {
                Directory.Delete(Bucket, true);
            }
        }
    }
}
