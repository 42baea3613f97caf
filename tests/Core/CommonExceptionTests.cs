/*
 * Checks IACommonException: an exception built from IACommonExceptionData is caught with its code
 * and parameters, and its code and message survive a BinaryFormatter round trip.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using IACustomException;
using Xunit;

namespace Security.Tests.Core
{
    public class CommonExceptionTests
    {
        [Fact]
        public void ExceptionRaisedWithDataIsCaughtWithItsCodeAndParameters()
        {
            var data = new IACommonExceptionData(IACommonErrorCode.SSL_InvalidIP, new[] { "10.0.0.1" });

            // The explicit Action selects the void-delegate overload of Assert.Throws, since a
            // block that only throws would also fit Func<object>.
            var caught = Assert.Throws<IACommonException>(new System.Action(() => { throw new IACommonException(data); }));

            Assert.Equal(IACommonErrorCode.SSL_InvalidIP, caught.ErrorCode);
            Assert.Equal(new[] { "10.0.0.1" }, caught.CommonExceptionData.Paramters);
            Assert.True(IACommonException.IsError(caught.ErrorCode));
        }

        [Fact]
        public void ErrorCodeSurvivesSerialisation()
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, new IACommonException(IACommonErrorCode.SSL_Unknown, "lost link"));
                // The stream is rewound so that deserialization starts at the first written byte.
                stream.Position = 0;

                var copy = (IACommonException)formatter.Deserialize(stream);

                Assert.Equal(IACommonErrorCode.SSL_Unknown, copy.ErrorCode);
                Assert.Equal("lost link", copy.Message);
            }
        }
    }
}
