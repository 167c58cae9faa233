namespace Saas.Tenants.File.Share
{
    /// <summary>
    /// 文件与流程目标的关联
    /// </summary>
    public class FlowRelation
    {
        public virtual long FileId { get; set; }

        public virtual long FlowId { get; set; }

        public virtual long TargetId { get; set; }
    }
}
