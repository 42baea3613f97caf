/*
 * Converts a configuration into an MVOEntry. Only an APXConfiguration produces an entry, carrying
 * its original model number, original version and option list. Any other configuration, including
 * null, yields null.
 */
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Pritatro.CommonCPS.CommonContract;

namespace BL.Constructor.Service
{
    public static class Extension
    {
        /// <summary>
        /// convert to MVO Enrty
        /// </summary>
        public static MVOEntry ToMVOEntry(this Configuration config)
        {
            if (config is APXConfiguration)
            {
                // The options are unpacked from a zipped XML string; the `as` cast leaves Options
                // null if the payload is not a List<HOption>.
                return new ASTROMVOEntry
                {
                    ModelNumber = (config as APXConfiguration).OriginalModelNumber,
                    Version = new BLVersion(config.OrginalCPVersion),
                    Options = Serializer.Deserialize_FromXMLZipString(config.Original_OptionsWithPCI,
                        typeof(List<HOption>)) as List<HOption>
                };
            }

            return null;
        }
    }
}
