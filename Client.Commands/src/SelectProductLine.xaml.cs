/*
 * Modal dialog for picking a product line. The view model offers the line names allowed for the
 * controller's current PAC type; the window maps the chosen name to a ProductFamily and takes the
 * region from the controller. MVOSelectionWindow shows it first and reads CurProductFamily and
 * CurRegion after it closes with OK. The offered names and the names mapped in CurProductFamily
 * are matched as plain strings, so a name missing from the mapping yields the default
 * ProductFamily.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;
using Client.Lib;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Client.Controller;

namespace Client.Commands
{
    public class SelectProductLineViewModel : ObservableObject
    {
        ObservableCollection<string> productLineChoices = new ObservableCollection<string>();

        public ObservableCollection<string> ProductLineChoices
        {
            get
            {
                // Each read clears and refills the one bound collection, so the choices follow the
                // PAC type at the time of reading.
                productLineChoices.Clear();
                // ASTRO, TELTERA and Converged offer one line each, and LTR offers eight.
                if ((PureUIControllerSingleTon.Instance.CurPACType) == PACType.ASTRO)
                {
                    productLineChoices.Add("ASTRO");
                }
                else if ((PureUIControllerSingleTon.Instance.CurPACType) == PACType.LTR)
                {
                    productLineChoices.Add("Matrix");
                    productLineChoices.Add("Paradise");
                    productLineChoices.Add("ParadiseLight");
                    productLineChoices.Add("Phoenix");
                    productLineChoices.Add("MatrixRepeater");
                    productLineChoices.Add("ParadiseRepeater");
                    productLineChoices.Add("DMR3Controller");
                    productLineChoices.Add("MNIS");
                }
                else if ((PureUIControllerSingleTon.Instance.CurPACType) == PACType.TELTERA)
                {
                    productLineChoices.Add("TELTERA");
                }
                else if ((PureUIControllerSingleTon.Instance.CurPACType) == PACType.Converged)
                {
                    productLineChoices.Add("Converged");
                }
                else
                {
                    // Any other PAC type throws, which also makes SelectedProductLine and
                    // CurProductFamily throw while nothing is selected.
                    throw new NotSupportedException();
                }

                return productLineChoices;
            }
        }

        string selectedProductLine;

        public string SelectedProductLine
        {
            get
            {
                // With nothing chosen yet this reports the first product line offered for the
                // current PAC type.
                if (string.IsNullOrEmpty(selectedProductLine))
                {
                    return ProductLineChoices[0];
                }
                return selectedProductLine;
            }
            set
            {
                // Any string is accepted; it is not checked against the offered choices.
                selectedProductLine = value;
                RaisePropertyChanged("SelectedProductLine");
            }
        }
    }
    public partial class SelectProductLine : Window
    {
        public DialogResult Result
        {
            get { return result; }
        }

        private SelectProductLineViewModel _viewModel = new SelectProductLineViewModel();

        /// <summary>
        /// Starts as Cancel, so closing through the title bar reports Cancel.
        /// </summary>
        private DialogResult result = System.Windows.Forms.DialogResult.Cancel;

        public SelectProductLine()
        {
            InitializeComponent();
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Compares the selected name, or the first offered line when none is chosen, against each
        /// known line. For example, "Matrix" gives ProductFamily.Salto and "Phoenix" gives
        /// ProductFamily.Switch.
        /// </summary>
        public ProductFamily CurProductFamily
        {
            get
            {
                // A name matching none of the branches leaves default(ProductFamily).
                ProductFamily curProductFamily = default(ProductFamily);

                if (_viewModel.SelectedProductLine == "ASTRO")
                {
                    curProductFamily = ProductFamily.SmartZone;
                }
                else if (_viewModel.SelectedProductLine == "Matrix")
                {
                    curProductFamily = ProductFamily.Salto;
                }
                else if (_viewModel.SelectedProductLine == "Paradise")
                {
                    curProductFamily = ProductFamily.ICAII;
                }
                else if (_viewModel.SelectedProductLine == "ParadiseLight")
                {
                    curProductFamily = ProductFamily.ICAIIOD;
                }
                else if (_viewModel.SelectedProductLine == "Phoenix")
                {
                    curProductFamily = ProductFamily.Switch;
                }
                else if (_viewModel.SelectedProductLine == "MatrixRepeater")
                {
                    curProductFamily = ProductFamily.Repeater;
                }
                else if (_viewModel.SelectedProductLine == "ParadiseRepeater")
                {
                    curProductFamily = ProductFamily.ParadiseRepeater;
                }
                else if (_viewModel.SelectedProductLine == "DMR3Controller")
                {
                    curProductFamily = ProductFamily.DMR3Controller;
                }
                else if (_viewModel.SelectedProductLine == "TELTERA")
                {
                    curProductFamily = ProductFamily.TELTERA;
                }
                else if (_viewModel.SelectedProductLine == "Converged")
                {
                    curProductFamily = ProductFamily.Converged;
                }
                else if (_viewModel.SelectedProductLine == "MNIS")
                {
                    curProductFamily = ProductFamily.MNIS;
                }

                return curProductFamily;
            }
        }

        public RegionName CurRegion
        {
            get
            {
                // Read live from the controller, not from anything chosen in this dialog.
                return PureUIControllerSingleTon.Instance.CurRegion;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            result = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            // Only the result is set here; the caller reads the selection afterwards through
            // CurProductFamily.
            result = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
