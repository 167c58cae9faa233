using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Abp.Domain.Repositories;
using Mirero.Framework.BillFiles;
using Saas.Tenants.File.Services;
using Saas.Tenants.File.Share.Dto;
using Xunit;

namespace Saas.Tenants.File.Tests
{
    public class UpLoadCallBackTests : TenantFileTestBase
    {
        protected override string CallbackUrl => "http://localhost:5000/callback";

        private Task<int> CallBackAsync(long fileId)
        {
            return InUowAsync(async () =>
            {
                await Resolve<IUpLoadCallBack>().CallBackReady(new CallBackBodyDto { TenantId = 5, FileId = fileId });
                return 0;
            });
        }

        [Fact]
        public async Task CallBack_makes_the_file_ready_and_links_its_flow_targets()
        {
            var signature = await UploadAsync();
            string callback = Encoding.UTF8.GetString(Convert.FromBase64String(signature.Callback));
            Assert.Contains("\"callbackBody\":\"{\\\"TenantId\\\":5,\\\"FileId\\\":" + signature.Id + "}\"", callback);
            await Assert.ThrowsAsync<Exception>(() => InUowAsync(() => Files.GetAsync(signature.Id)));

            await CallBackAsync(signature.Id);

            Assert.Equal("a.txt", (await InUowAsync(() => Files.GetAsync(signature.Id))).FileName);
            var links = await InUowAsync(() => Resolve<IRepository<FileLinkTargetEntity, long>>().GetAllListAsync());
            Assert.Equal(new[] { "100:11", "101:12" }, links.Where(l => l.FileId == signature.Id).Select(l => l.FlowId + ":" + l.TargetId));
        }

        [Fact]
        public async Task CallBack_refuses_an_unknown_file()
        {
            var error = await Assert.ThrowsAsync<Exception>(() => CallBackAsync(999));

            Assert.Equal("无此文件数据!", error.Message);
        }
    }
}
