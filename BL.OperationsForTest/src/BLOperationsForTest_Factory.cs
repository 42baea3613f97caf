/*
 * Hands every caller the same BLOperationsForTest, seen through IOperationsForBLTest.
 */
namespace BL.OperationsForTest
{
    public static class BLOperationsForTest_Factory
    {
        /// <summary>
        /// Built once, when the class is first initialised.
        /// </summary>
        private static readonly IOperationsForBLTest singleInstance = new BLOperationsForTest();

        public static IOperationsForBLTest SingleInstance
        {
            get { return singleInstance; }
        }
    }
}
