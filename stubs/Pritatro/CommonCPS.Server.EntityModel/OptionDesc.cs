// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the description of a radio option as the
// option catalogue lists it.
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class OptionDesc
    {
        public string OptionID { get; set; }

        public string OptionTag { get; set; }

        /// <summary>The field of the document that holds the option.</summary>
        public string OptionFieldName { get; set; }
    }
}
