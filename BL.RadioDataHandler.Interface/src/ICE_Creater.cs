/*
 * Factory contract yielding one field converter per map item and one record sync handler per
 * RecSet map.
 */
namespace BL.RadioDataHandler.Interface
{
    public interface ICE_Creater : BL.RFHooks.IRFHandler
    {
        IConvertEM2BLElementExecuter CreateFieldValueConverter(MapOfSyncItem thisMapOfSyncItem);
        IRecordSyncHandler CreateRecordSyncHandler(MapOfOneTypeOfRecset thisMapOfRecSet);
    }
}
