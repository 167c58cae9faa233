/*
 * Helpers for the '/'-separated file tree, where '/' alone is the root.
 */
using Saas.Tenants.File.Repositories;
using System.Linq;

namespace Saas.Tenants.File.Share
{
    public static class TenantFileHelp
    {
        public const string PathSplit = "/";
        public const string Tenant = "Tenant";
        public const string Host = "Host";
        public const string Other = "Other";

        /// <summary>
        /// The root check avoids a double slash: Path '/' with 'a.pdf' gives '/a.pdf', while
        /// '/docs' gives '/docs/a.pdf'.
        /// </summary>
        public static string FullPath(this RelationFile relationFile)
        {
            if (relationFile.Path == PathSplit)
            {
                return relationFile.Path + relationFile.FileName;
            }
            else
            {
                return relationFile.Path + PathSplit + relationFile.FileName;
            }
        }

        /// <summary>
        /// Parent of a path: '/docs/a.pdf' gives '/docs', '/a.pdf' gives the root '/', and a path
        /// without '/' such as 'a.pdf' throws.
        /// </summary>
        public static string ParPath(string path)
        {
            var i = path.LastIndexOf(PathSplit);
            if (i == 0)
            {
                return PathSplit;
            }

            if (i < 0)
            {
                throw new System.Exception(path + "文件路径异常");
            }

            return path.Substring(0, i);
        }

        /// <summary>
        /// Last segment of a path: '/docs/sub' gives 'sub', and the root gives an empty name.
        /// </summary>
        public static string PathDirName(string path)
        {
            if (path == PathSplit)
            {
                return "";
            }

            var dn = path.Split(PathSplit).LastOrDefault();
            if (dn == null)
            {
                throw new System.Exception(path + "文件路径异常");
            }
            return dn;
        }
    }
}
