/*
 * Service for files attached to bills. It validates requests and builds RelationFileDo objects,
 * then hands creation, moves, updates and deletion to IBillRelationFileManagement; single-record
 * reads go straight to IRelationFileRepository. Results are BillFileDto copies of the stored
 * record, or UpLoadSignatureDot objects built from the PolicyRequest left on the RelationFileDo.
 * Uploads run CheckBillAsync before anything is created. The blocked-extension set comes from
 * SaasTenantFileOptions.
 */
using Abp.Application.Services;
using Abp.Dependency;
using Abp.Domain.Uow;
using Abp.Runtime.Session;
using Saas.BillsForest.Repositories;
using Saas.InnerData.BillInformation;
using Saas.Tenants.File.Domain;
using Saas.Tenants.File.Repositories;
using Saas.Tenants.File.Share;
using Saas.Tenants.File.Share.Do;
using Saas.Tenants.File.Share.Dto;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Saas.Tenants.File
{
    public class BillRelationFiles : IBillRelationFiles, ITransientDependency
    {
        protected readonly IBillRelationFileManagement _billRelationFileManagement;
        protected readonly IBillInformation _billInformation;
        protected readonly IBillEntityRepository _billEntityRepository;
        protected readonly IRelationFileRepository _repository;
        protected readonly SaasTenantFileOptions _fileOptions;
        public IAbpSession AbpSession { get; set; }

        public BillRelationFiles(IBillRelationFileManagement billRelationFileManagement, IBillInformation billInformation, IBillEntityRepository billEntityRepository, IRelationFileRepository repository, SaasTenantFileOptions fileOptions)
        {
            AbpSession = NullAbpSession.Instance;
            _billRelationFileManagement = billRelationFileManagement;
            _billInformation = billInformation;
            _billEntityRepository = billEntityRepository;
            _repository = repository;
            _fileOptions = fileOptions;
        }

        /// <summary>
        /// Path.GetExtension keeps the leading dot, so 'a.exe' gives '.exe', which matches the
        /// dot-prefixed entries stored by ReloadBlockedExtensions. The HashSet uses the default
        /// case-sensitive comparer, so '.EXE' matches only an entry written in that case.
        /// </summary>
        public virtual bool FileBlockedExtension(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            return _fileOptions.BlockedExtensions.Contains(ext);
        }

        /// <summary>
        /// The management layer performs the move, and the returned entity is copied field by field
        /// into a BillFileDto, with IsDir going into IsDic.
        /// </summary>
        public virtual async Task<BillFileDto> MoveAsync(long id, string path)
        {
            var rf = await _billRelationFileManagement.MoveAsync(id, path);
            return new BillFileDto
            {
                Id = rf.Id,
                BillId = rf.BillId,
                BillType = rf.BillType,
                BillName = rf.BillName,
                OssKey = rf.OssKey,
                Path = rf.Path,
                FileName = rf.FileName,
                FileSize = rf.FileSize,
                TenantId = rf.TenantId,
                IsDic = rf.IsDir,
            };
        }

        public virtual async Task<TenantFilesUseSizeDot> GetTenantFilesUseSizeAsync()
        {
            // The sum is read synchronously, so the task is already complete when returned.
            var size = _billRelationFileManagement.GetSumTenantFilesSize();
            return new TenantFilesUseSizeDot { UseSize = size };
        }

        [System.Obsolete]
        public virtual async Task<BillFileDto> GetAsync(long fileId)
        {
            var rf = await _repository.GetAsync(fileId);
            // If the repository returns null, a plain Exception naming the id is thrown instead of
            // returning null.
            if (rf == null)
            {
                throw new System.Exception($"[Id:{fileId}]对象不存在!");
            }
            return new BillFileDto
            {
                Id = rf.Id,
                BillId = rf.BillId,
                BillType = rf.BillType,
                BillName = rf.BillName,
                OssKey = rf.OssKey,
                Path = rf.Path,
                FileName = rf.FileName,
                FileSize = rf.FileSize,
                TenantId = rf.TenantId,
                IsDic = rf.IsDir,
            };
        }

        public virtual async Task DeleteAsync(long fileId)
        {
            await _billRelationFileManagement.DeleteAsync(fileId);
        }

        /// <summary>
        /// BuildDownUrl is given the stored OssKey, not the file id, together with the requested
        /// expiry.
        /// </summary>
        [UnitOfWork]
        public virtual async Task<string> DownUrlAsync(long fileId, System.DateTime expireDate)
        {
            var rf = await _repository.GetAsync(fileId);
            if (rf == null)
            {
                throw new System.Exception($"[Id:{fileId}]对象不存在!");
            }
            return _billRelationFileManagement.BuildDownUrl(rf.OssKey, expireDate);
        }

        public virtual async Task<RelationFileDo> CreateDic(UpLoadBillFileDto dto)
        {
            // Builds a folder entry, so size is forced to 0 and Path takes FloderPath as given; no
            // bill check runs here. The same instance passed to CreateDicAsync is returned.
            RelationFileDo entityDo = new RelationFileDo
            {
                BillId = dto.BillId,
                BillType = dto.BillType,
                BillName = dto.BillName,
                FileName = dto.FileName,
                FileSize = 0,
                Path = dto.FloderPath,
            };
            await _billRelationFileManagement.CreateDicAsync(entityDo);
            return entityDo;
        }

        [UnitOfWork]
        public virtual async Task<UpLoadSignatureDot> UpLoadAsync(UpLoadBillFileDto dto)
        {
            // An unknown bill type or missing bill throws here, before any record or policy is
            // created.
            await CheckBillAsync(dto);

            RelationFileDo entityDo = new RelationFileDo
            {
                BillId = dto.BillId,
                BillType = dto.BillType,
                BillName = dto.BillName,
                FileName = dto.FileName,
                FileSize = dto.FileSize,
                Path = dto.FloderPath,
                PolicyExpireDate = dto.PolicyExpireDate,
            };
            // CreateAsync must leave PolicyRequest and Id set on entityDo, because the
            // UpLoadSignatureDot constructor reads PolicyRequest's fields.
            await _billRelationFileManagement.CreateAsync(entityDo);

            return new UpLoadSignatureDot(entityDo.PolicyRequest)
            {
                Id = entityDo.Id,
            };
        }

        [UnitOfWork]
        public virtual async Task<UpLoadSignatureDot> ReUpLoadAsync(ReUpLoadBillFileDto dto)
        {
            var rf = await _repository.GetAsync(dto.Id);
            if (rf == null)
            {
                throw new System.Exception($"[{dto.Id}]对象不存在!");
            }
            // Tenant and bill fields come from the stored record, so a re-upload stays on the same
            // bill. Path is dto.Path(), so 'docs' and 'a.pdf' give 'docs/a.pdf'.
            RelationFileDo entityDo = new RelationFileDo
            {
                Id = dto.Id,
                TenantId = rf.TenantId,
                BillId = rf.BillId,
                BillType = rf.BillType,
                BillName = rf.BillName,
                FileName = dto.FileName,
                FileSize = dto.FileSize,
                Path = dto.Path(),
                PolicyExpireDate = dto.PolicyExpireDate,
            };
            await _billRelationFileManagement.UpdateAsync(entityDo);

            // Id is not set here, so the signature keeps 0.
            return new UpLoadSignatureDot(entityDo.PolicyRequest);
        }

        /// <summary>
        /// If both fields are empty, the check passes and the file is tied to no bill. A BillType
        /// must be known to IBillInformation, and a BillId needs a BillType and an existing bill
        /// row.
        /// </summary>
        protected virtual async Task CheckBillAsync(UpLoadBillFileDto dto)
        {
            if (!string.IsNullOrEmpty(dto.BillType)
                && _billInformation.GetByBillType(dto.BillType) == null)
            {
                throw new System.Exception("[" + dto.BillType + "]单据信息不存在!");
            }

            if (!string.IsNullOrEmpty(dto.BillId))
            {
                if (string.IsNullOrEmpty(dto.BillType))
                {
                    throw new System.Exception("请选择[" + dto.BillId + "]的[BillType]单据类型!");
                }

                if (!await _billEntityRepository.AnyAsync(dto.BillId, dto.BillType))
                {
                    throw new System.Exception("[" + dto.BillType + ":" + dto.BillId + "]单据不存在!");
                }
            }
        }
    }
}
