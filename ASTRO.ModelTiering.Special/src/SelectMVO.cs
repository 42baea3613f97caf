/*
 * Answers the model and option queries of model tiering from one product line's tiering files,
 * chosen by Pac. Each query builds a fresh engine through Tiering.CreateEngine, with no MVO or
 * with options made from a model number and option ids, and no engine is kept between calls.
 * GetMVOEntryFromBLDocument goes the other way, building an MVO from a document's records.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Constructor.ModelTiering;
using BL.Constructor.ModelTiering.Engine;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace ASTRO.ModelTiering.Special
{
    /// <summary>
    /// The MVO catalogue of a product line (versions, product identifiers, models, options), read from its HOptions,
    /// AliasMap and SupportedVersions.
    /// </summary>
    public class SelectMVO : ISelectMVO
    {
        /// <summary>
        /// Marker left out of the product identifier list and, upper-cased, set as the only option
        /// in GetFPSOptions.
        /// </summary>
        private const string FPSOptionsIdentifier = "SupportedFPSOptions";
        private const string ModelNumberField = "RadInfoGeneralModelNumber_A8539";

        /// <summary>
        /// The product line whose tiering files hold the catalogue: ABCPlus, the one the ASTRO based lines
        /// (Converged) read.
        /// </summary>
        protected virtual PACType Pac
        {
            // Every engine of this class is built for this value, so an override changes the
            // catalogue of all its queries.
            get { return PACType.ABCPlus; }
        }

        public virtual List<SupportVersion> GetSupportedVersions(ProductFamily productFamily)
        {
            return ModelTieringUtility.FindSupportedVerByProductFamily(Tiering.CreateEngine(Pac, null).ModelTieringSupportedVersions, productFamily);
        }

        public IList<string> GetProductIdentifierList(ProductFamily productFamily, BLVersion version, RegionName region)
        {
            // Family, version and region are not read: names are flattened across every product
            // identifier, the FPS marker is dropped, and a name under several identifiers is kept
            // once.
            return Tiering.CreateEngine(Pac, null).ModelTieringHOptions.ProductIdentifiers
                .SelectMany(p => p.ProductIdentifierNames).Select(n => n.name)
                .Where(n => n != FPSOptionsIdentifier).Distinct().ToList();
        }

        public IList<string> GetModelNumberList(ProductFamily productFamily, BLVersion Version, string productIdentifier, RegionName region)
        {
            // Models of every identifier carrying the given name are merged without duplicates; an
            // unknown name gives an empty list.
            return Tiering.CreateEngine(Pac, null).ModelTieringHOptions.ProductIdentifiers
                .Where(p => p.ProductIdentifierNames.Any(n => n.name == productIdentifier))
                .SelectMany(p => p.Models).Select(m => m.name).Distinct().ToList();
        }

        public List<HOption> GetAvailableOptionForModel(MVOEntry mvoEntry)
        {
            return Tiering.CreateEngine(Pac, mvoEntry).GetAvailableOptionForModel()
                .Select(o => new HOption { OptionID = o, OptionTag = o }).ToList();
        }

        public List<string> GetAvailableOptionForTest(string modelNumber)
        {
            // The MVO holds only the model number, so the engine gets that one upper-cased option
            // and an empty version.
            return Tiering.CreateEngine(Pac, new MVOEntry { ModelNumber = modelNumber }).GetAvailableOptionForModel();
        }

        public List<OptionDesc> GetHOptions(string modelNumber, string flashCode)
        {
            // flashCode is not read; each option id also serves as its tag.
            return GetAvailableOptionForTest(modelNumber).Select(o => new OptionDesc { OptionID = o, OptionTag = o }).ToList();
        }

        public HashSet<string> GetAvailableOptionForSupportedVersion(ProductFamily productFamily)
        {
            return Tiering.CreateEngine(Pac, null).GetAvailableOptionForSupportedVersion();
        }

        public List<HOption> GetFPSOptions()
        {
            var options = new Dictionary<string, bool> { { FPSOptionsIdentifier.ToUpperInvariant(), true } };
            return Tiering.CreateEngine(Pac, options, string.Empty).GetAvailableOptionForModel()
                .Select(o => new HOption { OptionID = o, OptionTag = o }).ToList();
        }

        public bool CheckModelNumberInAliasMap(ProductFamily productFamily, string modelNumber, string aliasName)
        {
            return CheckAliasIsTure(new MVOEntry { Productfamily = productFamily, ModelNumber = modelNumber }, aliasName);
        }

        /// <summary>
        /// Whether the alias of the AliasMap holds for the MVO's model, options and version.
        /// </summary>
        public bool CheckAliasIsTure(MVOEntry mvo, string aliasName)
        {
            var options = Tiering.BuildOptions(mvo);
            // The engine is built only for its effect on options: the instance is dropped and the
            // answer is read afterwards from the same dictionary, so this call must stay before
            // the lookup.
            Tiering.CreateEngine(Pac, options, mvo.GetVersion());
            bool value;
            // BuildOptions upper-cases its keys, so the alias is upper-cased too; a missing key
            // gives false, for example alias "abc" is looked up as "ABC".
            return options.TryGetValue(aliasName.ToUpperInvariant(), out value) && value;
        }

        /// <summary>
        /// The tiering files name no FPS fields.
        /// </summary>
        public List<string> GetFPSFieldsName(MVOEntry mvoEntry, BLVersion SecurityPartitionVersion)
        {
            return new List<string>();
        }

        public List<HOption> GetFPSEnabledOptions(MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue)
        {
            return new List<HOption>();
        }

        public Dictionary<string, string> ConvertFPSFieldsToGUIValue(MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue)
        {
            return fpsFieldsValue;
        }

        /// <summary>
        /// The document's product line and codeplug version, the model of its VirtualRadioModel record and the
        /// options that its VirtualRadioOptions record holds (one bool field an option, set when the radio has it).
        /// </summary>
        public MVOEntry GetMVOEntryFromBLDocument(IBLDocument doc)
        {
            var mvo = new MVOEntry { Productfamily = doc.ProductLine, Version = new BLVersion(doc.CodeplugVersion) };
            IRecord model = doc.Root.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
            // Without a VirtualRadioModel record ModelNumber stays null, and BuildOptions then
            // adds no model key.
            if (model != null)
            {
                mvo.ModelNumber = model.GetField<IStrField>(ModelNumberField).Value;
            }

            IRecord options = doc.Root.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            if (options != null)
            {
                // Only bool children set to true become options, named by their field: A=true and
                // B=false give one option, A. Without the record Options stays null, which
                // BuildOptions and GetUsedPCIs treat as no options.
                mvo.Options = options.Children.OfType<IBoolField>().Where(f => f.Value)
                    .Select(f => new HOption { OptionID = f.Name, OptionTag = f.Name }).ToList();
            }

            return mvo;
        }
    }
}
