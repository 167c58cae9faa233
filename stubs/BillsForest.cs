// Stand-in for the bills forest module (Saas.BillsForest), which can't be had here.
// The bills and their flow targets are read from the settings section "Bills":
// a list of { BillId, BillType, BillName, Targets: [ { Id, FlowId } ] }.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp.Modules;
using Microsoft.Extensions.Configuration;
using Saas.BillsForest.Repositories;
using Saas.InnerData.BillInformation;

namespace Saas.BillsForest
{
    [DependsOn(typeof(SaasBillInformationModule))]
    public class SaasBillsForestModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.Register<ILinkTargetRelationForest, LinkTargetRelationForest>();
            IocManager.Register<IBillEntityRepository, BillEntityRepository>();
        }
    }

    public class BillSetting
    {
        public string BillId { get; set; }

        public string BillType { get; set; }

        public string BillName { get; set; }

        public List<LinkTarget> Targets { get; set; } = new List<LinkTarget>();

        public static List<BillSetting> Read(IConfiguration configuration)
        {
            return configuration.GetSection("Bills").Get<List<BillSetting>>() ?? new List<BillSetting>();
        }
    }

    /// <summary>
    /// 单据流程目标
    /// </summary>
    public class LinkTarget
    {
        public long Id { get; set; }

        public long FlowId { get; set; }
    }

    public interface ILinkTargetRelationForest
    {
        Task<List<LinkTarget>> GetBillAboutTargetAsync(string billId, string billName);
    }

    public class LinkTargetRelationForest : ILinkTargetRelationForest
    {
        protected readonly IConfiguration _configuration;

        public LinkTargetRelationForest(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public virtual Task<List<LinkTarget>> GetBillAboutTargetAsync(string billId, string billName)
        {
            return Task.FromResult(BillSetting.Read(_configuration)
                .Where(b => b.BillId == billId && b.BillName == billName)
                .SelectMany(b => b.Targets).ToList());
        }
    }
}

namespace Saas.BillsForest.Repositories
{
    public interface IBillEntityRepository
    {
        Task<bool> AnyAsync(string billId, string billType);
    }

    public class BillEntityRepository : IBillEntityRepository
    {
        protected readonly IConfiguration _configuration;

        public BillEntityRepository(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public virtual Task<bool> AnyAsync(string billId, string billType)
        {
            return Task.FromResult(BillSetting.Read(_configuration).Any(b => b.BillId == billId && b.BillType == billType));
        }
    }
}
