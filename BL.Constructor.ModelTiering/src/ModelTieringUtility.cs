/*
 * Supports the model-tiering pass over a document. It loads each PAC's special assembly and
 * tiering type by reflection. It also provides visitors that walk the document tree to apply MVO
 * rules, fill missing records, collect recordsets or tiered-out records, and set field versions,
 * FPS defaults or read-only state. Assemblies and types are loaded once per PAC from the executing
 * assembly's folder and cached in static dictionaries under one shared lock. VirtualSetUtility
 * adds the single virtual option and model records and records whether the current configuration
 * carries an MVO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BL.Core.Interface;
using BL.Constructor.Attribute;
using BL.Constructor.Interface;
using BL.Constructor.ModelTiering.Engine;

using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonLib;
using Pritatro.CommonCPS.Server.CommonLib.CommonLog;
using Pritatro.CommonCPS.Server.EntityModel.Repository;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Utility;
using System.Globalization;
using BL.Constructor.ModelTiering.Engine.Repository;

namespace BL.Constructor.ModelTiering
{
    public class VirtualSetUtility
    {
        /// <summary>
        /// Adds a virtual options record when the entry has options or an ASTRO flash code, and a
        /// virtual model record when it has a model number. IsCurConfiguationWiMVO becomes true
        /// only when the version and model number are both present and there are also options, a
        /// flash code or the APX 320 mesh family; otherwise it is set to false. Example: a model
        /// number with a null version adds the model record and sets the flag to false.
        /// </summary>
        public static void AddOneRecordForVirtualOptionModel(IBLDocument doc, MVOEntry mvo)
        {
            // A null entry returns before the flag is written, so the flag keeps its earlier
            // value.
            if (mvo == null)
            {
                return;
            }

            if (mvo.Options != null || ((mvo is ASTROMVOEntry) && !string.IsNullOrEmpty((mvo as ASTROMVOEntry).FlashCode)))
            {
                AddOneRecord(doc, "VirtualRadioOptions");
            }

            if (!string.IsNullOrEmpty(mvo.ModelNumber))
            {
                AddOneRecord(doc, "VirtualRadioModel");
            }

            if (mvo.Version != null && !string.IsNullOrEmpty(mvo.ModelNumber))
            {
                if (mvo.Options != null || ((mvo is ASTROMVOEntry) && !string.IsNullOrEmpty((mvo as ASTROMVOEntry).FlashCode) || mvo.Productfamily == ProductFamily.APX_320_MESH_INFRASTRUCTURE))
                {
                    doc.IsCurConfiguationWiMVO = true;
                    return;
                }
            }

            doc.IsCurConfiguationWiMVO = false;
        }

        /// <summary>
        /// Does nothing when the top-level set is missing or already holds a record, so repeated
        /// calls never add a second one. Otherwise it caps the set at one record, allows zero,
        /// appends a record without child sets, and makes that record's fields non-editable by
        /// visiting it.
        /// </summary>
        private static void AddOneRecord(IBLDocument doc, string virtualSetName)
        {
            IRecSet recordSet = doc.Root.GetRecSetOfTopLevel(virtualSetName);
            if (recordSet == null || recordSet.TotalNum > 0)
            {
                return;
            }

            recordSet.MaxNum = 1;
            recordSet.MinNum = 0;
            IRecord record = recordSet.AppendRecordWoChildSet();
            using (var visitor = new SetFieldNonEditableVisitor())
            {
                record.Accept(visitor);
            }
        }
    }
    /// <summary>
    /// Collects every recordset header the walk reaches, in visit order.
    /// </summary>
    public class ListAllRecsetsVisitor : Visitor
    {
        List<IRecSet> res = new List<IRecSet>();

        public List<IRecSet> Res
        {
            get { return res; }
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            Res.Add(set);
        }
    }

    public class ApplyOrignalMVOForSpecialSetVisitor : Visitor
    {
        private IModelTiering MTFObject;

        public ApplyOrignalMVOForSpecialSetVisitor(IModelTiering MTF)
        {
            this.MTFObject = MTF;
        }

        public override void VisitRecSet(IRecSet set)
        {
            this.MTFObject.ProcessSpecailRecordset(set);
        }
    }

    /// <summary>
    /// For top-level sets, applies new-record data and fixups to each record whose creation
    /// relation is Add. The set-level fixup runs only when every record is an Add, which includes
    /// an empty set, because Any is then false.
    /// </summary>
    public class ApplyNewTopRecordVisitor : Visitor
    {

        public override void VisitRecSet(IRecSet set)
        {
            if (set.RecSetType == SetType.TopLevel)
            {
                foreach (var record in set)
                {
                    if (record.CreateRel == CreateRelationship.Add)
                    {
                        (set as IRecSetInternal).SetNewTopRecordDataExtension(record);
                        (set as IRecSetInternal).SetNewFixup_TopRecordExtension(record);
                    }
                }

                if (!set.Any(record => record.CreateRel != CreateRelationship.Add))
                {
                    (set as IRecSetInternal).SetNewFixup_TopSetExtension();
                }
            }
        }
    }

    /// <summary>
    /// Gathers, from fixed-type per-index tables, the records whose record number is at or beyond
    /// the set's maximum.
    /// </summary>
    public class FindNoNeed2PackRecordsVisitor : Visitor
    {
        List<IRecord> records = new List<IRecord>();

        public List<IRecord> Records
        {
            get { return records; }
        }

        public override void VisitRecSet(IRecSet set)
        {
            if (set.IsPerFixedTypeTable)
            {
                records.AddRange(ModelTieringUtility.GetPerIndexTieredOutRecords(set));
            }
        }
    }

    public class FillMissedRecordsByMVOVisitor : Visitor
    {
        private IModelTiering MTFObject; 
        private ActionTypes _actionType;

        public FillMissedRecordsByMVOVisitor(IModelTiering MTF, ActionTypes actionType)
        {
            this.MTFObject = MTF;
            this._actionType = actionType;
        }

        /// <summary>
        /// Runs the model-tiering recordset step for three kinds of set: tiered-out sets, sets
        /// introduced in a version newer than the document's original configuration version, and
        /// empty shareable top-level sets. It skips the set when another set sharing its record
        /// number already holds records.
        /// </summary>
        public override void VisitRecSetHeader(IRecSet set)
        {
            if (set.TieredOut
                || GlobalUtility.CompareVersion(set.OriginalVersion, set.Document.OriginalConfigurationVersion) > 0
                || (set.RecSetType == SetType.TopLevel
                && set.TotalNum == 0 && set.IsShareableSet))
            {
                if (!CheckIsNeedFillRecordForShareRecNumberSet(set))
                    return;
                MTFObject.ProcessRecordset(set);
            }
        }

        /// <summary>
        /// Returns true when there is no share list, or when every named set is absent or empty.
        /// The first named set found with records makes it false.
        /// </summary>
        private bool CheckIsNeedFillRecordForShareRecNumberSet(IRecSet set)
        {
            if (set.ShareRecNumSetLst == null)
                return true;
            foreach (var recsetName in set.ShareRecNumSetLst)
            {
                IRecSet temp = FindRecsetByName(set.Document, recsetName);
                if (temp != null && temp.TotalNum > 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a set only when exactly one recordset with that name is found. Zero or several
        /// matches give null, which the caller treats like an empty set.
        /// </summary>
        private IRecSet FindRecsetByName(IBLDocument doc, string recSetName)
        {
            List<string> recSetNames = new List<string>();
            recSetNames.Add(recSetName);
            using (FindSpecifiedRecSetsVisitor visitor = new FindSpecifiedRecSetsVisitor(recSetNames))
            {
                doc.Root.Accept(visitor);
                if (visitor.BLRecsets!=null && visitor.BLRecsets.Count==1)
                    return visitor.BLRecsets[0];
                else
                    return null;
            }
        }
    }

    /// <summary>
    /// Sends every field and every recordset header to the model-tiering object, so
    /// ProcessRecordset runs here for all sets, not only the filtered ones that
    /// FillMissedRecordsByMVOVisitor picks.
    /// </summary>
    public class ApplyMVOPropertyVisitor : Visitor
    {
        private IModelTiering MTFObject;

        public ApplyMVOPropertyVisitor(IModelTiering MTF)
        {
            this.MTFObject = MTF;
        }

        public override void VisitField(IField field)
        {
            this.MTFObject.ProcessField(field);
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            this.MTFObject.ProcessRecordset(set);
        }
    }

    public class ModelTieringUtility
    {
        private static Dictionary<PACType, Dictionary<string, string>> optionsMap = new Dictionary<PACType, Dictionary<string, string>>();
        private static object lockObj = new object();

        private static Dictionary<PACType, Type> ModelTieringClass = new Dictionary<PACType, Type>();
        private static Dictionary<PACType, System.Reflection.Assembly> ModelTieringAssembly = new Dictionary<PACType, System.Reflection.Assembly>();

        /// <summary>
        /// Builds the PAC's tiering type through its (doc, mvo, action) constructor. A type without
        /// such a constructor makes Activator throw.
        /// </summary>
        public static IModelTiering CreateInstance(PACType curPac, IBLDocument doc, MVOEntry mvo, ActionTypes Action)
        {

            try
            {
                return Activator.CreateInstance(GetModelTieringClass(curPac), new object[] { doc, mvo, Action }) as IModelTiering;
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Calls the tiering type's public static CreateEntry with family, version, region and
        /// model number, then sets the flash size on the result. The flash size itself is not
        /// passed to CreateEntry.
        /// </summary>
        public static MVOEntry CreateEntry(ProductFamily productFamily, BLVersion version, RegionName region, string modelNumber, string flashSize)
        {

            MVOEntry mvoEntry = GetModelTieringClass(productFamily.Convert()).InvokeMember(
                                                                                   "CreateEntry",
                                                                                   System.Reflection.BindingFlags.Static |
                                                                                   System.Reflection.BindingFlags.Public |
                                                                                   System.Reflection.BindingFlags.InvokeMethod,
                                                                                    null,
                                                                                    null,
                                                                                    new object[] { productFamily, version, region, modelNumber },
                                                                                    CultureInfo.InvariantCulture) as MVOEntry;

            mvoEntry.SetFlashSize(flashSize);
            return mvoEntry;

        }

        /// <summary>
        /// Calls the tiering type's public static CheckModelNumberInAliasMap and unboxes the result
        /// as a bool.
        /// </summary>
        public static bool CheckModelNumberInModelGroup( ProductFamily productFamily, string modelNumber, string aliasName )
        {
            return (bool)(GetModelTieringClass(productFamily.Convert()).InvokeMember(
                                                                                   "CheckModelNumberInAliasMap",
                                                                                   System.Reflection.BindingFlags.Static |
                                                                                   System.Reflection.BindingFlags.Public |
                                                                                   System.Reflection.BindingFlags.InvokeMethod,
                                                                                    null,
                                                                                    null,
                                                                                    new object[] { productFamily , modelNumber, aliasName },
                                                                                    CultureInfo.InvariantCulture) );
        }

        /// <summary>
        /// On first use for a PAC, loads &lt;PAC&gt;.ModelTiering.Special.dll from the executing
        /// assembly's folder and caches its &lt;PAC&gt;.ModelTiering.Special.ModelTiering type.
        /// This cache is separate from the assembly cache in GetModelTieringAssembly, though both
        /// use lockObj.
        /// </summary>
        private static Type GetModelTieringClass(PACType pac)
        {
            lock (lockObj) {
                if (!ModelTieringClass.ContainsKey(pac))
                {
                    var assembly = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(System.IO.Path.Combine(new string[]
                    {
                          System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath)
                    }), string.Format(CultureInfo.InvariantCulture, "{0}.ModelTiering.Special.dll", pac)));
                    ModelTieringClass.Add(pac, assembly.GetType(string.Format(CultureInfo.InvariantCulture, "{0}.ModelTiering.Special.ModelTiering", pac)));
                }
            }

            return ModelTieringClass[pac];
        }

        /// <summary>
        /// Uses the same load-once-per-PAC pattern but caches the assembly itself. Callers such as
        /// the option-mismatch and select-MVO factories use it to look up other types in that
        /// assembly.
        /// </summary>
        public static System.Reflection.Assembly GetModelTieringAssembly( PACType pac)
        {
            lock (lockObj)
            {
                if (!ModelTieringAssembly.ContainsKey(pac))
                {
                    var assembly = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(System.IO.Path.Combine(new string[]
                    {
                          System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath)
                    }), string.Format(CultureInfo.InvariantCulture, "{0}.ModelTiering.Special.dll", pac)));
                    ModelTieringAssembly.Add(pac, assembly);
                }
            }
            return ModelTieringAssembly[pac];
        }

        /// <summary>
        /// Returns an empty list unless the set is a per-fixed-type table that holds records.
        /// Otherwise it lists each record whose RecNum is at or above MaxNum. Example: with MaxNum
        /// 4 and records numbered 0 to 5, it returns records 4 and 5.
        /// </summary>
        public static List<IRecord> GetPerIndexTieredOutRecords(IRecSet recset)
        {
            List<IRecord> tieredOutRecords = new List<IRecord>();
            if (!recset.IsPerFixedTypeTable || recset.TotalNum == 0)
            {
                return tieredOutRecords ;
            }

            foreach (var record in recset)
            {
                if (record.RecNum >= recset.MaxNum)
                {
                    tieredOutRecords.Add(record);
                }
            }

            return tieredOutRecords;
        }
        
        /// <summary>
        /// Copies the versions of the first radio family whose name equals the family enum's name.
        /// No match gives an empty list.
        /// </summary>
        public static List<SupportVersion> FindSupportedVerByProductFamily(SupportedVersions supprotedVersions, ProductFamily productFamily)
        {
            List<SupportVersion> SupportVersion = new List<SupportVersion>();

            foreach (var item in supprotedVersions.RadioFamily)
            {
                if (item.name == productFamily.ToString())
                {
                    SupportVersion.AddRange(item.Version);
                    break;
                }
            }

            return SupportVersion;
        }
    }

    #region SetFieldOriginalVersionVisitor
    public class SetFieldOriginalVersionVisitor : Visitor
    {
        private PACType curPac;

        public SetFieldOriginalVersionVisitor( PACType _curPac )
        {
            curPac = _curPac;
        }

        /// <summary>
        /// Looks up the field's attribute by recordset name and field name. It takes the first
        /// original version whose family flags contain all of the document's product-line flags,
        /// and copies that entry's version and tiered-out default sensitivity. Fields with no
        /// attribute or no matching entry keep their current values.
        /// </summary>
        public override void VisitField(IField blField)
        {
            CPField field = BLAttrService.Instance(curPac).GetFieldAttribute(blField.Parent.RecSet.Name, blField.Name);
            if (field != null && field.OriginalVersions != null && field.OriginalVersions.Count > 0)
            {
                ProductFamily productFamily= blField.Document.ProductLine ;
                OriginalVersion ov = field.OriginalVersions.FirstOrDefault(t => (t.ProductFamily & productFamily) == productFamily);
                if (ov != null)
                {
                    blField.OriginalVersion = ov.Version;
                    blField.IsDefaultSensitiveIfTieredOut = ov.IsDefaultSensitiveIfTieredOut;
                }
            }
        }
    }
    #endregion


    #region SetFieldPossibleFPSDefaultValueVisitor
    public class SetFieldPossibleFPSDefaultValueVisitor : Visitor
    {
        private IModelTiering mt;

        public SetFieldPossibleFPSDefaultValueVisitor(IModelTiering _mt)
        {
            mt = _mt;
        }

        public override void VisitField(IField field)
        {
            mt.SetPossibleFPSDefaultValue(field);
        }
    }
    #endregion

    #region SetFieldNonEditableVisitor
    /// <summary>
    /// Marks each visited field as read-only; AddOneRecord applies it to newly added virtual
    /// records.
    /// </summary>
    public class SetFieldNonEditableVisitor : Visitor
    {
        public override void VisitField(IField field)
        {
            field.Editable = false;
        }
    }

    #endregion
}
