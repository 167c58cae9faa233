/*
 * Declares one asynchronous handler that receives an upload callback body.
 */
using System.Threading.Tasks;
using Saas.Tenants.File.Share.Dto;

namespace Saas.Tenants.File.Services
{
    public interface IUpLoadCallBack
    {
        Task CallBackReady(CallBackBodyDto callBackBodyDto);
    }
}
