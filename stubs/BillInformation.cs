// Stand-in for the bill information module (Saas.InnerData.BillInformation), which can't be had here.
// A bill type is known where a bill of the settings section "Bills" has it.
using System.Linq;
using Abp.Modules;
using Microsoft.Extensions.Configuration;
using Saas.BillsForest;

namespace Saas.InnerData.BillInformation
{
    public class SaasBillInformationModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.Register<IBillInformation, BillInformationService>();
        }
    }

    /// <summary>
    /// 单据类型信息
    /// </summary>
    public class BillTypeInformation
    {
        public string BillType { get; set; }

        public string BillName { get; set; }
    }

    public interface IBillInformation
    {
        BillTypeInformation GetByBillType(string billType);
    }

    public class BillInformationService : IBillInformation
    {
        protected readonly IConfiguration _configuration;

        public BillInformationService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public virtual BillTypeInformation GetByBillType(string billType)
        {
            return BillSetting.Read(_configuration).Where(b => b.BillType == billType)
                .Select(b => new BillTypeInformation { BillType = b.BillType, BillName = b.BillName }).FirstOrDefault();
        }
    }
}
