using System.Collections.Generic;
using Pritatro.Common.Communication.Pba;

namespace BL.Compile.Interface
{
    /// <summary>
    /// Pairs a name with its list of validation fields.
    /// </summary>
    public class ValidationFieldsItem
    {
        public string Name { get; set; }
        public List<ValidationField> validationFieldList { get; set; }
    }
}
