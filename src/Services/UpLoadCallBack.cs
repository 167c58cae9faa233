/*
 * Handles the upload-finished callback by running the manager's FileReadyAsync in the unit of work
 * under the tenant named in the callback body, with soft-delete filtering turned off.
 */
using System.Threading.Tasks;
using Saas.Tenants.File.Domain;
using Abp;
using Abp.Dependency;
using Abp.Domain.Uow;
using Saas.Tenants.File.Share.Dto;

namespace Saas.Tenants.File.Services
{
    public class UpLoadCallBack : IUpLoadCallBack, ISingletonDependency
    {
        private  IUnitOfWorkManager _unitOfWorkManager;
        protected readonly IBillRelationFileManagement _billRelationFileManagement;

        public UpLoadCallBack(IBillRelationFileManagement billRelationFileManagement)
        {
            _billRelationFileManagement = billRelationFileManagement;
        }

        /// <summary>
        /// UnitOfWorkManager is supplied by property injection, and reading it before it is set
        /// throws.
        /// </summary>
        public IUnitOfWorkManager UnitOfWorkManager
        {
            get
            {
                if (_unitOfWorkManager == null)
                {
                    throw new AbpException("Must set UnitOfWorkManager before use it.");
                }

                return _unitOfWorkManager;
            }
            set => _unitOfWorkManager = value;
        }

        public virtual async Task CallBackReady(CallBackBodyDto callBackBodyDto)
        {
            // The callback has no signed-in session, so the tenant comes from the body; ABP
            // restores the previous tenant when the using block ends.
            using (UnitOfWorkManager.Current.SetTenantId(callBackBodyDto.TenantId))
            {
                // Not-ready records are soft-deleted, so the filter must be off for
                // GetNotReadyAsync and the repository's FileReadyAsync to find them.
                UnitOfWorkManager.Current.DisableFilter(AbpDataFilters.SoftDelete);
                await _billRelationFileManagement.FileReadyAsync(callBackBodyDto.FileId);
            }
        }
    }
}
