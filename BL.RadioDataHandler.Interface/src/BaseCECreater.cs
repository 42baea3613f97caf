/*
 * Creates field converters and record sync handlers by reflection from the class names stored in
 * the sync maps. Both factory methods build the type name
 * "{CurrentPAC}.RadioDataOperation.{name}", resolve it case-insensitively in the assembly of the
 * concrete subclass, and throw if no such type exists.
 */
using BL.MapOfSyncProperties;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Globalization;
using System.Reflection;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.RadioDataHandler.Interface {
    public abstract class BaseCECreater : ICE_Creater, IRFHandler {
        /// <summary>
        /// Not assigned here; whatever value it holds when a factory method runs decides the
        /// namespace searched.
        /// </summary>
        protected CommonDBConstants.PACType CurrentPAC;
        public IConvertEM2BLElementExecuter CreateFieldValueConverter(MapOfSyncItem thisMapOfSyncItem) {
            string factoryName = thisMapOfSyncItem.BL2EMConverter;
            string classPath = string.Format(CultureInfo.InvariantCulture, "{0}.RadioDataOperation.{1}", CurrentPAC, factoryName);
            Assembly assembly = Assembly.GetAssembly(this.GetType());
            // The converter's constructor receives this creator and the map item; a created type
            // that does not implement the interface yields null through the as cast.
            return Activator.CreateInstance(assembly.GetType(classPath, true, true),
                new object[] { this, thisMapOfSyncItem }) as IConvertEM2BLElementExecuter;
        }

        public IRecordSyncHandler CreateRecordSyncHandler(MapOfOneTypeOfRecset thisMapOfRecSet) {
            string factoryName = thisMapOfRecSet.RecordSyncHandler;
            string classPath = string.Format(CultureInfo.InvariantCulture, "{0}.RadioDataOperation.{1}", CurrentPAC, factoryName);
            Assembly assembly = Assembly.GetAssembly(this.GetType());
            // Record sync handlers are constructed with only the record-set map.
            return Activator.CreateInstance(assembly.GetType(classPath, true, true),
                new object[] { thisMapOfRecSet }) as IRecordSyncHandler;
        }

        public string Name { get { return "CECreater"; } }
    }
}
