using System;
using System.Text;
using System.Threading.Tasks;
using Saas.Tenants.File.Share;
using Saas.Tenants.File.Share.Dto;
using Xunit;

namespace Saas.Tenants.File.Tests
{
    public class BillRelationFilesTests : TenantFileTestBase
    {
        [Fact]
        public void FileBlockedExtension_blocks_the_listed_extensions()
        {
            Assert.True(Files.FileBlockedExtension("setup.exe"));
            Assert.True(Files.FileBlockedExtension("run.bat"));
            Assert.False(Files.FileBlockedExtension("bill.pdf"));
        }

        [Fact]
        public async Task UpLoad_stores_the_record_and_signs_a_policy_for_its_key()
        {
            var signature = await UploadAsync();

            Assert.Equal("Tenant/5/Sale/Order/" + signature.Id, signature.Key);
            Assert.Equal("http://localhost:9000/aliyun", signature.Host);
            Assert.Empty(signature.Callback);
            string policy = Encoding.UTF8.GetString(Convert.FromBase64String(signature.Policy));
            Assert.Contains("[\"eq\",\"$key\",\"" + signature.Key + "\"]", policy);
            Assert.Contains("{\"x-oss-meta-tenant\":\"5\"}", policy);

            var file = await InUowAsync(() => Files.GetAsync(signature.Id));
            Assert.Equal(5, file.TenantId);
            Assert.Equal(signature.Key, file.OssKey);
            Assert.Equal("/docs", file.Path);
            Assert.Equal("a.txt", file.FileName);
        }

        [Fact]
        public async Task UpLoad_as_host_without_bill_type_keys_the_object_under_Host_Other()
        {
            AbpSession.TenantId = null;

            var signature = await UploadAsync(billType: null, billId: null);

            Assert.Equal("Host/Other/" + signature.Id, signature.Key);
        }

        [Theory]
        [InlineData("Nope", null, "[Nope]单据信息不存在!")]
        [InlineData(null, "B1", "请选择[B1]的[BillType]单据类型!")]
        [InlineData("Sale_Order", "B9", "[Sale_Order:B9]单据不存在!")]
        public async Task UpLoad_refuses_an_unknown_or_incomplete_bill(string billType, string billId, string message)
        {
            var error = await Assert.ThrowsAsync<Exception>(() => UploadAsync(billType, billId));

            Assert.Equal(message, error.Message);
        }

        [Fact]
        public async Task ReUpLoad_keeps_the_tenant_and_signs_the_new_file()
        {
            var first = await UploadAsync();

            var second = await InUowAsync(() => Resolve<BillRelationFiles>().ReUpLoadAsync(new ReUpLoadBillFileDto { Id = first.Id, FileName = "b.pdf", FileSize = 9 }));

            Assert.Equal(first.Key, second.Key);
            Assert.NotEqual(first.Policy, second.Policy);
            var file = await InUowAsync(() => Files.GetAsync(first.Id));
            Assert.Equal(5, file.TenantId);
            Assert.Equal("b.pdf", file.FileName);
            Assert.Equal(9, file.FileSize);
        }

        [Fact]
        public async Task CreateDic_stores_a_folder()
        {
            var dir = await InUowAsync(() => Files.CreateDic(new UpLoadBillFileDto { FileName = "docs", FloderPath = "/" }));

            var file = await InUowAsync(() => Files.GetAsync(dir.Id));
            Assert.True(file.IsDic);
            Assert.Equal(5, file.TenantId);
            Assert.Null(file.OssKey);
        }

        [Fact]
        public async Task Move_changes_a_file_path_and_refuses_folders_and_unknown_files()
        {
            var signature = await UploadAsync();
            var dir = await InUowAsync(() => Files.CreateDic(new UpLoadBillFileDto { FileName = "docs", FloderPath = "/" }));

            var moved = await InUowAsync(() => Files.MoveAsync(signature.Id, "/archive"));

            Assert.Equal("/archive", moved.Path);
            Assert.Equal("/archive", (await InUowAsync(() => Files.GetAsync(signature.Id))).Path);
            var error = await Assert.ThrowsAsync<Exception>(() => InUowAsync(() => Files.MoveAsync(dir.Id, "/archive")));
            Assert.Equal("不可移动文件夹！", error.Message);
            error = await Assert.ThrowsAsync<Exception>(() => InUowAsync(() => Files.MoveAsync(999, "/archive")));
            Assert.Equal("文件不存在!", error.Message);
        }

        [Fact]
        public async Task Get_refuses_an_unknown_file()
        {
            var error = await Assert.ThrowsAsync<Exception>(() => InUowAsync(() => Files.GetAsync(999)));

            Assert.Equal("[Id:999]对象不存在!", error.Message);
        }

        [Fact]
        public async Task DownUrl_links_the_object_until_the_expiry()
        {
            var signature = await UploadAsync();
            var expire = new DateTime(2030, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            string url = await InUowAsync(() => Files.DownUrlAsync(signature.Id, expire));

            Assert.StartsWith("http://localhost:9000/aliyun/" + signature.Key + "?OSSAccessKeyId=aliyun-id&Expires=1893456000&Signature=", url);
        }

        [Fact]
        public async Task Delete_removes_the_object_and_the_record()
        {
            var signature = await UploadAsync();
            string stored = PutObject("aliyun", signature.Key, 3);

            await InUowAsync(async () => { await Files.DeleteAsync(signature.Id); return 0; });

            Assert.False(System.IO.File.Exists(stored));
            await Assert.ThrowsAsync<Exception>(() => InUowAsync(() => Files.GetAsync(signature.Id)));
        }

        [Fact]
        public async Task GetTenantFilesUseSize_sums_the_tenant_objects_only()
        {
            PutObject("aliyun", "Tenant/5/Sale/Order/1", 3);
            PutObject("aliyun", "Tenant/5/Other/2", 4);
            PutObject("aliyun", "Tenant/6/Other/3", 50);

            var size = await InUowAsync(() => Files.GetTenantFilesUseSizeAsync());

            Assert.Equal(7, size.UseSize);
        }

        [Fact]
        public void Path_helpers_join_and_split_paths()
        {
            Assert.Equal("/a.txt", new RelationFile { Path = "/", FileName = "a.txt" }.FullPath());
            Assert.Equal("/docs/a.txt", new RelationFile { Path = "/docs", FileName = "a.txt" }.FullPath());
            Assert.Equal("/", TenantFileHelp.ParPath("/docs"));
            Assert.Equal("/docs", TenantFileHelp.ParPath("/docs/2026"));
            Assert.Throws<Exception>(() => TenantFileHelp.ParPath("docs"));
            Assert.Equal("", TenantFileHelp.PathDirName("/"));
            Assert.Equal("2026", TenantFileHelp.PathDirName("/docs/2026"));
        }
    }
}
