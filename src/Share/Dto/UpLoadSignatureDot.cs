/*
 * Upload signature returned to the client. The copy constructor takes seven policy fields from a
 * PolicyTokenDto, UpLoadAsync alone sets Id, and neither constructor sets Provider.
 */
using Saas.Aliyun.Oss.Dtos;

namespace Saas.Tenants.File.Share.Dto
{
    /// <summary>
    /// 签名
    /// </summary>
    public class UpLoadSignatureDot : PolicyTokenDto
    {
        public UpLoadSignatureDot()
        {
        }

        public UpLoadSignatureDot(PolicyTokenDto policyTokenDto)
        {
            OSSAccessKeyId = policyTokenDto.OSSAccessKeyId;
            Policy = policyTokenDto.Policy;
            Signature = policyTokenDto.Signature;
            Key = policyTokenDto.Key;
            Host = policyTokenDto.Host;
            Expire = policyTokenDto.Expire;
            Callback = policyTokenDto.Callback;
        }

        public virtual long Id { get; set; }

        public string Provider { get; set; }
    }
}
