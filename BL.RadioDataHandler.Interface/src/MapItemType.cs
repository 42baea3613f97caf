/*
 * When no converter is set, MapOfSyncItem picks a CE_Default variant for Field items and
 * CE_DefaultEmbeddedRecSet for EmbeddedRecSet items.
 */
namespace BL.RadioDataHandler.Interface
{
    public enum MapItemType
    {
        Field,
        EmbeddedRecSet,
    }
}
