using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Operations
{
    /// <summary>
    /// interface that provides package operations
    /// </summary>
    public interface IPackageOperation
    {
        /// <summary>
        /// Analysis the package file data and transform it into one Package Object
        /// </summary>
        /// <param name="pkgFile">pkg filedata</param>
        /// <param name="pacType">package type(if check it for specific pac)</param>
        /// <param name="pkgType">pkg type</param>
        /// <returns>PackObj</returns>
        Package AnalysisPackageInfo(PackageFileInfo pkgFile, PACType pacType, PackageType pkgType);

        /// <summary>
        /// Analysis the package file list data and transform those data into Package Object list
        /// </summary>
        /// <param name="pkgFile">pkg filedata</param>
        /// <param name="pacType">package type(if check it for specific pac)</param>
        /// <param name="pkgType">pkg type</param>
        /// <returns>PackObj list</returns>
        IList<Package> AnalysisListPackageInfo(PackageFileInfo pkgFile, PACType pacType, PackageType pkgType);

        /// <summary>
        /// Analysis the package data list and transform those data into Package Object list
        /// </summary>
        /// <param name="pkgFileLst">pkg filedata list</param>
        /// <param name="pacType">package type(if check it for specific pac)</param>
        /// <param name="pkgType">pkg type</param>
        /// <returns>The collection of the package info and the file path</returns>
        IList<KeyValuePair<PackageFileInfo, Package>> AnalysisListPackageInfo(IList<PackageFileInfo> pkgFileLst, PACType pacType, PackageType pkgType);
    }
}
