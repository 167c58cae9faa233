/*
 * Maps RelationFile records onto BillRelationFileEntity rows and uses the IsDeleted column as a
 * not-ready flag. GetAsync only sees rows where the flag is false, and GetNotReadyAsync and
 * FileReadyAsync only see rows where it is true.
 */
using Abp.Dependency;
using Abp.Domain.Repositories;
using Mirero.BillFiles;
using Saas.Tenants.File.Repositories;
using Saas.Tenants.File.Share;
using System.Threading.Tasks;

namespace Mirero.EntityFrameworkCore.Repositories.BillFiles
{
    public class RelationFileRepository : IRelationFileRepository, ITransientDependency
    {
        protected readonly IRepository<BillRelationFileEntity, long> _repository;

        public RelationFileRepository(IRepository<BillRelationFileEntity, long> repository)
        {
            _repository = repository;
        }

        public virtual async Task DeleteAsync(long fileId)
        {
            await _repository.DeleteAsync(fileId);
        }

        /// <summary>
        /// The lookup matches only a row that is still flagged, so callers check GetNotReadyAsync
        /// first, as FileReadyAsync in the manager does. The change is not saved here and is kept
        /// by the caller's unit of work.
        /// </summary>
        public virtual async Task FileReadyAsync(long fileId)
        {
            var entity = await _repository.FirstOrDefaultAsync(u => u.IsDeleted == true && u.Id == fileId);
            entity.IsDeleted = false;
        }

        public virtual async Task<RelationFile> GetAsync(long fileId)
        {
            return await _repository.FirstOrDefaultAsync(u => u.IsDeleted == false && u.Id == fileId);
        }

        public virtual async Task<RelationFile> GetNotReadyAsync(long fileId)
        {
            return await _repository.FirstOrDefaultAsync(u => u.IsDeleted == true && u.Id == fileId);
        }

        public virtual async Task<long> InsertAndGetIdAsync(RelationFile entity)
        {
            var save = new BillRelationFileEntity(entity);
            return await _repository.InsertAndGetIdAsync(save);
        }

        /// <summary>
        /// Loads the row by Id without a flag condition and sets the flag in the caller's unit of
        /// work.
        /// </summary>
        public virtual async Task SetNotReadyAsync(long fileId)
        {
            var entity = await _repository.GetAsync(fileId);
            entity.IsDeleted = true;
        }

        public virtual async Task<RelationFile> UpdateAsync(RelationFile entity)
        {
            BillRelationFileEntity save = new BillRelationFileEntity(entity);
            return await _repository.UpdateAsync(save);
        }
    }
}
