/*
 * Times and stresses record loading in configuration sets. DoAction first builds a DInternal
 * DMR3Systems set model and appends one top record with child sets. It then takes that record's
 * TalkgroupSiteAssociation set, times appending 4000 records to it and prints the milliseconds.
 * After that it loads every set listed for XPA and DInternal, deep-adding 10 records into each top
 * set; a failing set name is printed and the loop moves on.
 */
using System;
using Client.Controller;
using BL.Core.Interface;
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Diagnostics;
using BL.Compile.Interface;



namespace Client.Commands.DocTest
{
    public class CmdTopSetLoad : IMenuCommand
    {
        #region IMenuCommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {


                // Loads the set model, takes its top-level set, adds one record with child sets,
                // then selects the named child set from that record.
                var set = BLOperationsForTest_Factory.SingleInstance.
                    GetBusinessModelOfConfigurationSet(PACType.DInternal, "DMR3Systems").
                    Root.
                    GetRecSetOfTopLevel("DMR3Systems").
                    AppendRecordWiChildSet().
                    GetRecSetFromSelf("TalkgroupSiteAssociation");

            Console.WriteLine(" ---- ");

  
                var sw = new Stopwatch();
                sw.Start();

                set.AppendRecordsWiChildSet(4000);

                sw.Stop();
                Console.WriteLine(sw.ElapsedMilliseconds);


            // Runs after the stopwatch has stopped, so its duration is not in the printed figure.
            Constructor_AllTopSetLoad();
        }

        #endregion

 
        public void Constructor_AllTopSetLoad()
        {
            // XPA sets are loaded before DInternal sets.
            LoadAllSet(PACType.XPA);
            LoadAllSet(PACType.DInternal);

        }
        private void LoadAllSet(PACType pacType)
        {
            var setsName = BLOperationsForTest_Factory.SingleInstance.RetreiveSetsList(pacType);


            foreach (var setName in setsName)
            {
                // The catch wraps each set name separately, so one failing set does not stop the
                // rest of the list.
                try
                {
                    var sets = BLOperationsForTest_Factory.SingleInstance.GetBusinessModelOfConfigurationSet(
                        pacType, setName).GetTopSetList();

                    foreach (var s in sets)
                    {
                        BLOperationsForTest_Factory.SingleInstance.DeepAddMulRecords(s, 10);

                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Load of set " + setName + " (" + pacType + ") failed: " + ex);

                }

            }
        }
    }

}
