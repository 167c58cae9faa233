/*
 * Declares storage for flow relation records, offering only one asynchronous insert operation.
 */
using System.Threading.Tasks;
using Saas.Tenants.File.Share;
using Saas.Tenants.File.Share.Do;

namespace Saas.Tenants.File.Repositories
{
    public interface IFlowRelationRepository
    {

        Task InsertAsync(FlowRelation flowRelation);

    }
}
