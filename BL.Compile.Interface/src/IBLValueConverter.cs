/*
 * Contract for converters that pack and unpack an IField, with checks for whether each direction
 * needs running, plus a logger and a context.
 */
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    public interface IBLValueConverter
    {
        void Pack(IField dlField);
        void UnPack(IField dlField);
        bool NeedRunUnpack(IField dlField);
        bool NeedRunPack(IField dlField);
        bool IsStandardConverter { get; set; }
        ICallbackLoger Loger { get; set; }
        object GetBLValueOfOtherField(IField field);
        object ConverterContext { get; }
    }
}
