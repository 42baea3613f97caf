/*
 * Fixup contract that extends IMessageSender. It checks a model against a model group, gets an
 * MVOEntry from a BL document, keeps flags stored by name and logs messages.
 */
using BL.Core.Interface;

using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Compile.Interface
{
    public interface IFixupService : IMessageSender
    {
        bool CheckModelNumberInModelGroup(ProductFamily productFamily, string mvoID, string mdGRP);

        MVOEntry GetMVOEntryFromBLDocument(IBLDocument doc);

        /// <summary>
        /// Flag values are typed as object, so callers must cast what they read back.
        /// </summary>
        object GetFixupFlagByKey(string name);

        void AddFixupFlag(string name, object value);

        void Log(string msg);
    }
}
