using System;
using System.Threading.Tasks;
using Xunit;

namespace Saas.Tenants.File.Tests
{
    public class CaihProviderTests : TenantFileTestBase
    {
        protected override string Provider => "Caih";

        [Fact]
        public async Task Caih_signs_links_and_deletes_in_its_own_store_and_reports_no_size()
        {
            var signature = await UploadAsync();
            string stored = PutObject("caih", signature.Key, 3);

            string url = await InUowAsync(() => Files.DownUrlAsync(signature.Id, DateTime.Now.AddMinutes(5)));
            var size = await InUowAsync(() => Files.GetTenantFilesUseSizeAsync());
            await InUowAsync(async () => { await Files.DeleteAsync(signature.Id); return 0; });

            Assert.Equal("http://localhost:9000/caih", signature.Host);
            Assert.Equal("caih-id", signature.OSSAccessKeyId);
            Assert.StartsWith("http://localhost:9000/caih/" + signature.Key + "?OSSAccessKeyId=caih-id&", url);
            Assert.Equal(0, size.UseSize);
            Assert.False(System.IO.File.Exists(stored));
        }
    }
}
