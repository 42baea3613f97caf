/*
 * Holds the cascading selection state for choosing an MVO entry. Product family and region are set
 * from outside; then the version, product identifier, model and option lists are filled from the
 * feature and test operation singletons. Each selection setter reloads the list below it and picks
 * its first entry, so a new identifier reloads models, which reselects a model and rebuilds
 * options. SelectedMVO assembles an MVOEntry from the current choices and ticked options, and two
 * relay commands pass that entry on to be opened or serialized.
 */
using System;
using Client.Lib;
using System.Collections.Generic;
using BL.OperationsForTest;
using System.Collections.ObjectModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Client.Controller;
using code = System.Collections.IEnumerable;
using codelist = System.Collections.Generic.List<Pritatro.CommonCPS.Server.EntityModel.MVOEntry>;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Windows.Input;
using Client.Commands.ConstraintTest;
using Client.Commands.AFile;
using System.Collections;
using RMCBLL;

namespace Client.Commands
{
    /// <summary>
    /// curProductFamily and curRegion must be set before the bound lists are first read, since
    /// every lookup passes them along.
    /// </summary>
    public class MVOSelectionViewModel : ObservableObject
    {
        #region Data Model

        /// <summary>
        ///  All IDs for the constructor
        /// </summary>
        IList<string> productFamily = new List<string>();
        IList<string> models = new List<string>();
        IList<string> versions = new List<string>();

        string selectedProductIdentifier;
        string selectedModel;
        string selectedVersion;
        ObservableCollection<HOptions> options = new ObservableCollection<HOptions>();

        public ProductFamily curProductFamily
        {
            get;
            set;
        }

        public RegionName curRegion
        {
            get;
            set;
        }

        public IList<string> ProductIdentifier
        {
            get
            {
                // The list is filled only on the first read, while it is empty, so later version
                // changes do not refresh it.
                if (this.productFamily.Count == 0)
                {
                    foreach (string productID in RMCBLLFactory.Get_FeatureOperations_SingleInstance().GetProductIdentifierList(
                        curProductFamily,
                        GetSelectedVer(),
                        curRegion))
                    {
                        productFamily.Add(productID);
                    }
                    // Appending NOMVO means the list is never empty after the first fill;
                    // SelectedMVO returns null for this entry.
                    productFamily.Add("NOMVO");

                    // The first fill selects the first entry, which reloads Models and resets the model
                    // and options.
                    this.SelectedProductIdentifier = productFamily[0];
                }

                return this.productFamily;
            }
        }

        public string SelectedProductIdentifier
        {
            get
            {
                // This fallback writes the field directly, so unlike the setter it does not reload
                // Models.
                if (string.IsNullOrEmpty(selectedProductIdentifier) && ProductIdentifier.Count > 0)
                {
                    selectedProductIdentifier = ProductIdentifier[0];
                }

                return selectedProductIdentifier;
            }
            set
            {
                selectedProductIdentifier = value;
                // The setter raises no notification for this property itself. The model list for
                // the new identifier, current version and region replaces Models, and that setter
                // selects its first entry.
                Models = RMCBLLFactory.Get_FeatureOperations_SingleInstance().GetModelNumberList(
                        curProductFamily,
                        GetSelectedVer(),
                        selectedProductIdentifier,
                        curRegion);
            }
        }

        public BLVersion GetSelectedVer()
        {
            // An unset or empty version is passed to every lookup as null.
            if (string.IsNullOrEmpty(this.selectedVersion))
            {
                return null;
            }

            return new BLVersion(this.selectedVersion);
        }

        public IList<string> Models
        {
            get
            {
                return this.models;
            }
            set
            {
                this.models = value;
                RaisePropertyChanged("Models");
                // Setting Models always reassigns SelectedModel. For example, ["A", "B"] selects
                // "A", while an empty list selects string.Empty, which clears Options.
                if (models.Count > 0)
                {
                    SelectedModel = models[0];
                }
                else
                {
                    SelectedModel = string.Empty;
                }
            }
        }

        public string SelectedModel
        {
            get
            {
                // This fallback writes the field directly, so options are not rebuilt for the
                // model it picks.
                if (string.IsNullOrEmpty(selectedModel) && Models.Count > 0)
                {
                    selectedModel = Models[0];
                }

                return selectedModel;
            }
            set
            {
                this.selectedModel = value;
                RaisePropertyChanged("SelectedModel");
                RaisePropertyChanged("SelectedMVO");

                // With no model there is nothing to query, so the options are emptied and no
                // lookup is made.
                if (string.IsNullOrEmpty(selectedModel))
                {
                    Options = new ObservableCollection<HOptions>();
                    return;
                }

                var optionList = ((IConstructorTest)BLOperationsForTest_Factory.SingleInstance).GetAvailableOptions(curProductFamily, GetSelectedVer(), selectedModel, curRegion);

                ObservableCollection<HOptions> tmp = new ObservableCollection<HOptions>();

                // Rows start unticked, so a rebuild discards earlier ticks.
                foreach (HOption option in optionList)
                {
                    tmp.Add(new HOptions { Alias = option.OptionTag, IsSelected = false, OptionID = option.OptionID });
                }

                // Options is assigned before the FPS entries are added, so those entries go into
                // the already bound collection and notify through ObservableCollection rather than
                // through the setter.
                this.Options = tmp;

                //Every product has SupportedFPSOptions.
                var FPSOptionList = ((IConstructorTest)BLOperationsForTest_Factory.SingleInstance).GetAvailableOptions(curProductFamily, GetSelectedVer(), "SupportedFPSOptions", curRegion);

                foreach (HOption option in FPSOptionList)
                {
                    Options.Add(new HOptions
                    {
                        Alias = option.OptionTag,
                        IsSelected = false,
                        OptionID = option.OptionID
                    });
                }
            }
        }

        public IList<string> Versions
        {
            get 
            {
                // Each read clears and refills the same list instance from the feature operations,
                // for the current product family.
                versions.Clear();
                foreach (BLVersion version in RMCBLLFactory.Get_FeatureOperations_SingleInstance().GetSupportedVersions(this.curProductFamily))
                {
                    versions.Add(version.ToString());
                }

                return this.versions;
            }
        }

        public string SelectedVersion
        {
            get
            {
                return this.selectedVersion;
            }
            set
            {
                this.selectedVersion = value;
                RaisePropertyChanged("SelectedVersion");
                RaisePropertyChanged("SelectedMVO");

                // Reassigning the current model reruns its setter, so options are rebuilt for the
                // new version. The model list itself is not reloaded.
                this.SelectedModel = selectedModel;
                
            }
        }

        /// <summary>
        /// Set by MVOSelectionWindow to itself once its DataContext is assigned.
        /// </summary>
        public MVOSelectionWindow SelfWindow { get; set; }

        public ObservableCollection<HOptions> Options
        {
            get
            {
                return this.options;
            }
            set
            {
                this.options = value;
                RaisePropertyChanged("Options");
                // SelectedMVO is derived, so every change that affects it raises its notification
                // explicitly.
                RaisePropertyChanged("SelectedMVO");
            }
        }

        public MVOEntry SelectedMVO
        {
            get
            {
                if (SelectedProductIdentifier == "NOMVO")
                {
                    return null;
                }

                // A new entry is built on each read, and only ticked options are copied. For
                // example, three rows with only the second ticked give one HOption.
                MVOEntry selected = new MVOEntry();
                selected.ModelNumber = this.SelectedModel;
                selected.Version = GetSelectedVer();
                selected.ProductIdentifier = this.SelectedProductIdentifier;
                selected.Productfamily = this.curProductFamily;
                selected.Options = new List<HOption>();
                selected.Region = this.curRegion;
                foreach (HOptions option in Options)
                {
                    if (option.IsSelected)
                    {
                        selected.Options.Add(new HOption { OptionTag = option.Alias, OptionID = option.OptionID });
                    }
                }
                return selected;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// for open MVO
        /// </summary>
        SubMVOSelected _cmdMVOSelected = new SubMVOSelected();
        public ICommand MVOSelectedCommand
        {
            get
            {
                // Each get builds a new RelayCommand over the same SubMVOSelected instance.
                return new RelayCommand(_cmdMVOSelected.DoAction, _cmdMVOSelected.CanAction);
            }
        }


        CmdMVOSerializedString _MVOSerializedStringCommand = new CmdMVOSerializedString();
        public ICommand MVOSerializedStringCommand
        {
            get
            {
                return new RelayCommand(_MVOSerializedStringCommand.DoAction, _MVOSerializedStringCommand.CanAction);
            }
        }
        #endregion
    }

    /// <summary>
    /// Bindable option row. Only IsSelected raises change notification; OptionID and Alias are
    /// filled in when the view model creates the row.
    /// </summary>
    public class HOptions : ObservableObject
    {
        public string OptionID
        {
            get;
            set;
        }

        bool isSelected;
        public bool IsSelected
        {
            get
            {                
                return this.isSelected;
            }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public string Alias
        {
            get;
            set;
        }
    }
}
