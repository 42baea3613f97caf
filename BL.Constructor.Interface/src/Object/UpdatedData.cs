using System;
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Constructor.Interface.Object
{
    /// <summary>
    /// This is used as return value of IBLLoader.FillMissedConfigurationRecords,
    /// which will return an information of records which could't be filled 
    /// because of model mismatch.
    /// </summary>
    public class UpdatedData
    {
        /// <summary>
        /// The BL document which has been updated.
        /// </summary>
        public IBLDocument UpdatedDoc { get; set; }
        /// <summary>
        /// The records which are appended to the configuration
        /// but couldn't be redirected to default value because 
        /// of model mismatch.
        /// </summary>
        public List<string> MissedRecordUuids { get; set; }
    }
}
