/*
 * Manages bill-attached file records and their objects in one of two object stores, picked by
 * fileOptions.DefaultProvider: "Caih" uses the Caih client and any other value uses the Aliyun
 * client. Creating a file inserts the record to get its Id, builds a tenant-scoped object key
 * ending in that Id, then asks the provider for an upload policy. When that policy carries a
 * callback, the record is hidden as soft-deleted until FileReadyAsync runs. FileReadyAsync
 * restores the record and links it to the flow targets that LinkFlowsAsync finds for its bill.
 * Tenant scoping throughout comes from AbpSession.TenantId.
 */
using Abp.Dependency;
using Abp.Domain.Uow;
using Abp.Runtime.Session;
using Saas.Caih.Oss.Services;
using Saas.Tenants.File.Repositories;
using Saas.Tenants.File.Share;
using Saas.Tenants.File.Share.Do;
using Saas.Aliyun.Oss.Services;
using Saas.BillsForest;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using Saas.Tenants.File.Share.Dto;
using Saas.Aliyun.Oss.Dtos;

namespace Saas.Tenants.File.Domain
{
    public class BillRelationFileManagement : IBillRelationFileManagement, ITransientDependency
    {
        protected readonly  ICaihOssClientService _caihOssClientService;
        /// <summary>
        /// DefaultProvider is matched against "Aliyun" and "Caih" in every switch below, and an
        /// unknown value falls back to the Aliyun client.
        /// </summary>
        protected readonly  SaasTenantFileOptions fileOptions;
        protected readonly  IRelationFileRepository _relationFileRepository;
        protected readonly  IFlowRelationRepository _flowRelationRepository;
        protected readonly  IOssClientService _ossClientService;
        protected readonly ILinkTargetRelationForest _linkTargetRelationForest;

        public IAbpSession AbpSession { get; set; }

        public BillRelationFileManagement(IRelationFileRepository relationFileRepository, IOssClientService ossClientService, ILinkTargetRelationForest linkTargetRelationForest, IFlowRelationRepository flowRelationRepository, SaasTenantFileOptions fileOptions, ICaihOssClientService caihOssClientService)
        {
            // The null session is in place until property injection sets AbpSession; with it,
            // TenantId has no value, so keys and size prefixes use the host branch.
            AbpSession = NullAbpSession.Instance;
            _relationFileRepository = relationFileRepository;
            _ossClientService = ossClientService;
            _linkTargetRelationForest = linkTargetRelationForest;
            _flowRelationRepository = flowRelationRepository;
            this.fileOptions = fileOptions;
            _caihOssClientService = caihOssClientService;
        }
        /// <summary>
        /// Only Path on the loaded entity is changed and returned; no repository call is made here.
        /// </summary>
        public virtual async Task<RelationFile> MoveAsync(long id, string path)
        {
            RelationFile entity = await _relationFileRepository.GetAsync(id);
            if (entity == null)
            {
                throw new Exception("文件不存在!");
            }

            if (entity.IsDir)
            {
                throw new Exception("不可移动文件夹！");
            }

            entity.Path = path;
            return entity;
        }

        /// <summary>
        /// The prefix is built the same way as the start of BuildOssKey, so it covers every key
        /// stored for the current tenant, or for the host when there is no tenant. For tenant 5 it
        /// is Tenant, PathSplit, "5", PathSplit. The Caih provider always reports 0.
        /// </summary>
        public virtual long GetSumTenantFilesSize()
        {
            StringBuilder stb = new StringBuilder();
            if (AbpSession.TenantId.HasValue)
            {
                stb.Append(TenantFileHelp.Tenant);
                stb.Append(TenantFileHelp.PathSplit);
                stb.Append(AbpSession.TenantId);
                stb.Append(TenantFileHelp.PathSplit);
            }
            else
            {
                stb.Append(TenantFileHelp.Host);
                stb.Append(TenantFileHelp.PathSplit);
            }
            switch (fileOptions.DefaultProvider)
            {
                case "Aliyun":
                    return _ossClientService.GetFilesSizerAsync(stb.ToString());
                case "Caih":
                    return 0;
                default:
                    return _ossClientService.GetFilesSizerAsync(stb.ToString());
            }
        }

        public string BuildDownUrl(string ossKey, DateTime expireDate)
        {
            string url;
            switch (fileOptions.DefaultProvider)
            {
                case "Aliyun":
                    url = _ossClientService.GetObjectPresignedUri(new PresignedDto { Key = ossKey, ExpireDate = expireDate }).ToString();
                    break;
                case "Caih":
                    url = _caihOssClientService.GetObjectPresignedUri(ossKey, expireDate);
                    break;
                default:
                    url = _ossClientService.GetObjectPresignedUri(new PresignedDto { Key = ossKey, ExpireDate = expireDate }).ToString();
                    break;
            }
            return url;
        }

        /// <summary>
        /// An Id with no visible record returns without error. Folders are removed only as records
        /// because no object is stored for them; for files, the stored object is deleted before the
        /// record.
        /// </summary>
        [UnitOfWork]
        public async Task DeleteAsync(long id)
        {
            var file = await _relationFileRepository.GetAsync(id);
            if (file == null)
            {
                return;
            }

            if (!file.IsDir)
            {
                switch (fileOptions.DefaultProvider)
                {
                    case "Aliyun":
                        _ossClientService.DeleteObject(file.OssKey);
                        break;
                    case "Caih":
                        await _caihOssClientService.DeleteObjectAsync(file.OssKey);
                        break;
                    default:
                        _ossClientService.DeleteObject(file.OssKey);
                        break;
                }
            }
            await _relationFileRepository.DeleteAsync(id);
        }

        /// <summary>
        /// The key is rebuilt before saving so the stored OssKey follows the current tenant and
        /// BillType. The signature is built afterwards from that new key.
        /// </summary>
        [UnitOfWork]
        public virtual async Task<RelationFileDo> UpdateAsync(RelationFileDo entityDo)
        {
            BuildOssKey(entityDo);
            await _relationFileRepository.UpdateAsync(entityDo);
            BuildSignature(entityDo);
            return entityDo;
        }

        [UnitOfWork]
        public virtual async Task<RelationFileDo> CreateAsync(RelationFileDo entityDo)
        {
            entityDo.TenantId = AbpSession.TenantId;
            // The insert has to come first because BuildOssKey needs a non-zero Id to end the key
            // with.
            entityDo.Id = await _relationFileRepository.InsertAndGetIdAsync(entityDo);

            BuildOssKey(entityDo);
            // The record is loaded by its new Id and given the key, because the row was inserted
            // before the key existed.
            var entity = await _relationFileRepository.GetAsync(entityDo.Id);
            entity.OssKey = entityDo.OssKey;
            BuildSignature(entityDo);

            // A callback means the upload will be confirmed later, so the record is soft-deleted
            // now. It stays hidden from GetAsync until FileReadyAsync clears the flag.
            if (!string.IsNullOrEmpty(entityDo.PolicyRequest.Callback))
            {
                await _relationFileRepository.SetNotReadyAsync(entityDo.Id);
            }
            return entityDo;
        }

        /// <summary>
        /// 创建文件夹路径
        /// </summary>
        [UnitOfWork]
        public virtual async Task<RelationFileDo> CreateDicAsync(RelationFileDo entityDo)
        {
            entityDo.TenantId = AbpSession.TenantId;
            entityDo.IsDir = true;
            entityDo.Id = await _relationFileRepository.InsertAndGetIdAsync(entityDo);

            return entityDo;
        }

        /// <summary>
        /// Sets PolicyRequest on entityDo from the chosen provider and returns the same object;
        /// CreateAsync reads PolicyRequest.Callback right after this.
        /// </summary>
        public virtual RelationFileDo BuildSignature(RelationFileDo entityDo)
        {
            switch (fileOptions.DefaultProvider)
            {
                case "Aliyun":
                    return AliyunBuildSignature(entityDo);
                case "Caih":
                    return CaihBuildSignature(entityDo);
                default:
                    return AliyunBuildSignature(entityDo);
            }
        }

        /// <summary>
        /// The Aliyun policy covers the key, expiry, file size and a callback body naming the
        /// tenant and file Id. When there is a tenant, its Id is also added as "Tenant" user
        /// metadata.
        /// </summary>
        public virtual RelationFileDo AliyunBuildSignature(RelationFileDo entityDo)
        {
            string callbackJson = BuildCallbackJson(entityDo);
            PostPolicyDto policyHeadDto = new PostPolicyDto
            {
                Key = entityDo.OssKey,
                ExpireDate = entityDo.PolicyExpireDate,
                FileSize = entityDo.FileSize,
                CallbackJson = callbackJson
            };
            if (AbpSession.TenantId.HasValue)
            {
                policyHeadDto.UserMetadata.Add("Tenant", AbpSession.TenantId.ToString());
            }

            var ptd = _ossClientService.PostFilePolicy(policyHeadDto);

            entityDo.PolicyRequest = ptd;

            return entityDo;
        }

        public virtual RelationFileDo CaihBuildSignature(RelationFileDo entityDo)
        {
            var ptd = _caihOssClientService.PostFilePolicy(entityDo.OssKey, entityDo.PolicyExpireDate, AbpSession.TenantId);
            entityDo.PolicyRequest = ptd;
            return entityDo;
        }

        protected virtual string BuildCallbackJson(RelationFileDo entityDo)
        {
            // Each double quote in the serialized body becomes a backslash followed by a quote, so
            // {"FileId":7} turns into {\"FileId\":7} before it goes into the policy.
            return JsonConvert.SerializeObject(new CallBackBodyDto { TenantId = AbpSession.TenantId, FileId = entityDo.Id }).Replace("\"", "\\\"");
        }

        /// <summary>
        /// Key layout is the tenant or host prefix, then the BillType parts, then the Id. For
        /// example, tenant 5, BillType "a__b" and Id 42 give Tenant/5/a/b/42 with PathSplit between
        /// parts. The empty piece between the two underscores is skipped, and an empty BillType
        /// uses Other as its single part.
        /// </summary>
        protected virtual void BuildOssKey(RelationFileDo entityDo)
        {
            if (entityDo.Id == 0)
            {
                throw new Exception("Id不可为0!");
            }
            StringBuilder stb = new StringBuilder();
            if (AbpSession.TenantId.HasValue)
            {
                stb.Append(TenantFileHelp.Tenant);
                stb.Append(TenantFileHelp.PathSplit);
                stb.Append(AbpSession.TenantId);
                stb.Append(TenantFileHelp.PathSplit);
            }
            else
            {
                stb.Append(TenantFileHelp.Host);
                stb.Append(TenantFileHelp.PathSplit);
            }

            if (string.IsNullOrEmpty(entityDo.BillType))
            {
                stb.Append(TenantFileHelp.Other);
                stb.Append(TenantFileHelp.PathSplit);
            }
            else
            {
                var ds = entityDo.BillType.Split("_");

                foreach (var item in ds)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        stb.Append(item);
                        stb.Append(TenantFileHelp.PathSplit);
                    }
                }
            }

            stb.Append(entityDo.Id);

            entityDo.OssKey = stb.ToString();
        }

        /// <summary>
        /// A record that is already visible is treated as ready and left alone, so a repeated
        /// callback does nothing. Only a soft-deleted record is linked and restored. Reading it
        /// needs the soft-delete filter off, as UpLoadCallBack does.
        /// </summary>
        [UnitOfWork]
        public virtual async Task FileReadyAsync(long fileId)
        {
            RelationFile entity = await _relationFileRepository.GetAsync(fileId);
            if (entity != null)
            {
                return;
            }

            entity = await _relationFileRepository.GetNotReadyAsync(fileId);

            if (entity == null)
            {
                throw new Exception("无此文件数据!");
            }

            // Links are inserted before the flag is cleared, and both happen in the same unit of
            // work.
            await LinkFlowsAsync(entity);
            await _relationFileRepository.FileReadyAsync(fileId);
        }

        [UnitOfWork]
        public virtual async Task LinkFlowsAsync(RelationFile entity)
        {
            // Creates one FlowRelation per target found for the file's BillId and BillName; when
            // no targets are found, no links are created.
            var targets = await _linkTargetRelationForest.GetBillAboutTargetAsync(entity.BillId, entity.BillName);

            foreach (var item in targets)
            {
                FlowRelation flowRelation = new FlowRelation
                {
                    FileId = entity.Id,
                    FlowId = item.FlowId,
                    TargetId = item.Id,
                };

                await _flowRelationRepository.InsertAsync(flowRelation);
            }
        }
    }
}
