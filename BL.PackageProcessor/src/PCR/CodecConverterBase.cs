/*
 * Contract for turning a source byte buffer into a converted byte buffer in one call.
 */
using System;

namespace BL.PackageProcessor.PCR
{
    internal interface CodecConverterBase
    {
        Byte[] CodecConvert(Byte[] sourceData);
    }
}
