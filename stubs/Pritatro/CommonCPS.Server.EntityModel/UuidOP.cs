// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the maker of record UUIDs.
using System;
using System.Threading;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Makes UUIDs that sort in the order they were made: the last six bytes hold the time and a counter.
    /// </summary>
    public static class UuidOP
    {
        private static long counter = DateTime.UtcNow.Ticks;

        public static Guid NewSqeuentialGuid()
        {
            byte[] bytes = Guid.NewGuid().ToByteArray();
            long stamp = Interlocked.Increment(ref counter);
            for (int i = 0; i < 6; i++)
            {
                bytes[15 - i] = (byte)(stamp >> (8 * i));
            }

            return new Guid(bytes);
        }
    }
}
