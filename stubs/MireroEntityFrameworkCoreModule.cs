// Stand-in for the application's data module (Mirero.EntityFrameworkCore): Abp.EntityFrameworkCore is not
// served here, so the repositories are handed on to the served Abp.MemoryDb, which keeps the loaded records
// themselves, so changes to them last as they would at the end of a unit of work. One repository an entity
// type (singleton), so that its ids come from one sequence.
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.MemoryDb;
using Abp.MemoryDb.Repositories;
using Abp.Modules;

namespace Mirero.EntityFrameworkCore
{
    [DependsOn(typeof(AbpMemoryDbModule))]
    public class MireroEntityFrameworkCoreModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.Register(typeof(IRepository<,>), typeof(MemoryRepository<,>), DependencyLifeStyle.Singleton);
        }
    }
}
