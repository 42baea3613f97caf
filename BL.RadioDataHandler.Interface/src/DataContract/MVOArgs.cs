/*
 * Carries an MVO entry together with a string-to-string map of option fields.
 */
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.RadioDataHandler.Interface.DataContract
{
    public class MVOArgs
    {
        public MVOEntry MvoEntry { get; set; }

        public Dictionary<string, string> Fields_OfOptions { get; set; }
    }
}
