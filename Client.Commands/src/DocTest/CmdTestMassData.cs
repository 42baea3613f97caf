/*
 * Measures the time taken to add records in bulk to a default WAVE_PTX configuration. For each
 * top-level set of a freshly built document, it deep-adds 100 records and times that set with a
 * Stopwatch. It writes the elapsed milliseconds, then the process working set and virtual memory
 * size, to the console. CanAction requires an open document in the controller, although the test
 * builds its own.
 */
using System;
using System.Text;
using Client.Controller;
using BL.Core.Interface;
using System.Diagnostics;
using System.Windows.Forms;
 
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;

using BL.Utility;


namespace Client.Commands.DocTest
{
    public class CmdTestMassData : IMenuCommand
    {

        #region IMenuCommand Members

        public bool CanAction()
        {

            if (PureUIControllerSingleTon.Instance.BLDocument != null )
            {

                return true;

            }

            return false;

        }

        public void DoAction(object arg)
        {
            TestConfiguration_MatrixAddToMore_GlobalContact();
        }

        #endregion
        
        public void TestConfiguration_MatrixAddToMore_GlobalContact()
        {


            System.Text.StringBuilder sb = new StringBuilder();


            var bldoc = BLOperationsForTest_Factory.SingleInstance.CreateDefaultConfiguration(ProductFamily.WAVE_PTX, null);

            // Number of records added to each top set.
            int setAddCount = 100;


            foreach (var refset in bldoc.GetTopSetList())
            {
                // A new stopwatch per set, so each reported time covers only that set's additions.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, " {0} - add {1}", refset.FullName, setAddCount));


                BLOperationsForTest_Factory.SingleInstance.DeepAddMulRecords(refset, setAddCount);
                
                sw.Stop();

                System.Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Add set {0} : {1} uses {2}",
                     refset.FullName,
                     setAddCount,
                    sw.ElapsedMilliseconds));
                // Memory is sampled after each set in the same document, so the figures reflect
                // all records added so far.
                ConsoleWirteMememoyConsumption();

            }


        }

        public static void ConsoleWirteMememoyConsumption()
        {
            // Both values are in bytes and come from two separate Process snapshots.
            long workingSet = Process.GetCurrentProcess().WorkingSet64;
            long virtualMemory = Process.GetCurrentProcess().VirtualMemorySize64;

            System.Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "memory usage is {0} {1}",
                workingSet,
                virtualMemory));
        }


    }
}
