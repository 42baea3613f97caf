/*
 * View model for the version dialog: it lists the versions MVOProvider supports for the current
 * product family and holds the one chosen.
 */
using Client.Lib;
using System.Collections.ObjectModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Client.Controller;
using BL.Operations;


namespace Client.Commands
{
    public class SelectCPVersionViewModel : ObservableObject
    {
        public ProductFamily CurProductFamily
        {
            get;
            set;
        }

        ObservableCollection<string> cpVersionChoices = new ObservableCollection<string>();

        public ObservableCollection<string> CPVersions
        {
            get
            {
                // Every read clears and refills the same bound collection from MVOProvider, so
                // CurProductFamily must be set first.
                cpVersionChoices.Clear();
                foreach (var ver in MVOProvider.SingleInstance.GetSupportedVersions(this.CurProductFamily))
                {
                    cpVersionChoices.Add(ver.ToString());
                }
                return cpVersionChoices;
            }
        }

        string selectedCPVersion;

        public string SelectedCPVersion
        {
            get
            {
                // Null or empty is reported as "", so callers never see null.
                if (string.IsNullOrEmpty(selectedCPVersion))
                {
                    return "";
                }
                return selectedCPVersion;
            }
            set
            {
                selectedCPVersion = value;
                RaisePropertyChanged("SelectedCPVersion");
            }
        }
    }
}
