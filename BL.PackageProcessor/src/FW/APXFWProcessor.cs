using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

namespace BL.PackageProcessor.FW
{
    /// <summary>
    /// APX firmware packages. Nothing here tells their file form, so PackageProcessorFactory hands this processor out
    /// for no package and both reads refuse.
    /// </summary>
    public class APXFWProcessor : IPkgProcessor
    {
        public Package ParsePackageFile(PackageFileInfo file)
        {
            throw new NotSupportedException("APX firmware packages are not read.");
        }

        public IList<Package> ParseListPackageFile(PackageFileInfo file)
        {
            throw new NotSupportedException("APX firmware packages are not read.");
        }
    }
}
