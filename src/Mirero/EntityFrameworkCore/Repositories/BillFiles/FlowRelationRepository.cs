/*
 * Stores FlowRelation links as FileLinkTargetEntity rows, converting each link through the
 * entity's constructor.
 */
using Abp.Dependency;
using Abp.Domain.Repositories;
using Mirero.Framework.BillFiles;
using Saas.Tenants.File.Repositories;
using Saas.Tenants.File.Share;
using System.Threading.Tasks;

namespace Mirero.EntityFrameworkCore.Repositories.BillFiles
{
    public class FlowRelationRepository : IFlowRelationRepository, ITransientDependency
    {
        protected readonly IRepository<FileLinkTargetEntity, long> _repository;

        public FlowRelationRepository(IRepository<FileLinkTargetEntity, long> repository)
        {
            _repository = repository;
        }

        public virtual async Task InsertAsync(FlowRelation flowRelation)
        {
            await _repository.InsertAndGetIdAsync(new FileLinkTargetEntity(flowRelation));
        }
    }
}
