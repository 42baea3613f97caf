/*
 * Reports fields of the open document that may be tiered out. DoAction runs an
 * ExportPossibleTieredOutFieldsVisitor over the document structure. It then puts the visitor's
 * three counters ahead of its per-field lines and shows the text in a result window. CanAction
 * enables the command only when a document with at least one root child is loaded, and DoAction
 * relies on that check rather than testing for null itself.
 */
using Client.Commands.CExport;
using Client.Controller;
using BL.Core.Interface;
using System;
using System.Globalization;
using System.Text;

namespace Client.Commands.CExport
{
	public class CmdExportPossibleTieredOutFields : IMenuCommand
	{
		public void DoAction(object arg)
		{
            IBLDocument document = PureUIControllerSingleTon.Instance.BLDocument;
            using (ExportPossibleTieredOutFieldsVisitor visitor = new ExportPossibleTieredOutFieldsVisitor())
            {
                document.Root.AcceptStructureOnly(visitor);

                String result = String.Format(CultureInfo.InvariantCulture, "all non-virtual fields = {0}\r\n", visitor.AllCount)
                                                    + String.Format(CultureInfo.InvariantCulture, "Possible tiered out fileds total count: {0}", visitor.TotalCount) + Environment.NewLine
                                                    + String.Format(CultureInfo.InvariantCulture, "Possible MVO tiered out fileds total count: {0}", visitor.MVOTieredOutCount) + Environment.NewLine
                                                    + visitor.Result;

                ResultWindow resultDialog = new ResultWindow(result);
                resultDialog.Owner = PureUIControllerSingleTon.Instance.MainWindow;
                resultDialog.DisplayString = result;
                resultDialog.Show();
            }
		}

		public bool CanAction()
		{
			IBLDocument document = PureUIControllerSingleTon.Instance.BLDocument;
			if (document == null || document.Root == null || document.Root.Children.Length == 0)
			{
				return false;
			}
			return true;
		}

		#region ExportPossibleTieredOutFieldsVisitor

		public class ExportPossibleTieredOutFieldsVisitor : Visitor
		{
			private Int32 allCount;
            private Int32 totalCount;
			private Int32 mvoTieredOutCount;

			public Int32 TotalCount
			{
				get
				{
					return this.totalCount;
				}
			}

			public Int32 AllCount
			{
				get
				{
					return this.allCount;
				}
			}

			public Int32 MVOTieredOutCount
			{
				get
				{
					return mvoTieredOutCount;
				}
			}

			public string Result
			{
				get
				{
					return sw.ToString();
				}
			}

            private StringBuilder sw = new StringBuilder();

			public override void VisitField(IField field)
			{
				// In CP200 documents a field is ignored unless its ResideProductFamily contains
				// every bit of the CP200 flag; documents of other product lines skip this filter.
				if (field.Document.ProductLine == Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.CP200
				    && ((int)field.ResideProductFamily & (int)Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.CP200) != (int)Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.CP200)
				{
					return;
				}

				if (field.IsVirtual)
				{
					return;
				}
				// Counts every non-virtual field that passed the product filter, whether or not it
				// is a tier-out candidate.
				allCount++;

				// A field counts toward TotalCount if any of the three flags is set, and each such
				// field adds one line: its URI followed by the three flag values, tab separated.
				if ((field as INodeInternal).PossibleFamilyTieredOut || (field as INodeInternal).IsPotentialMVOStaticTieredOut || (field as INodeInternal).PossibleMVOTieredOutOnlyByOptions)
				{
					totalCount++;
					string temp = String.Format(CultureInfo.InvariantCulture, "{0} \t  {1}\t  {2}\t  {3}\t", field.URIName(), (field as INodeInternal).PossibleFamilyTieredOut, (field as INodeInternal).IsPotentialMVOStaticTieredOut, (field as INodeInternal).PossibleMVOTieredOutOnlyByOptions);
					this.sw.Append(temp);
					this.sw.AppendLine();

					// MVO static candidates are counted separately; of the rest, those flagged for
					// family tier-out are also written to the console. For example, a field with
					// only PossibleFamilyTieredOut set adds one to TotalCount, nothing to
					// MVOTieredOutCount, and prints its URI.
					if ((field as INodeInternal).IsPotentialMVOStaticTieredOut)
					{
						this.mvoTieredOutCount++;
					}
					else
					{
						if ((field as INodeInternal).PossibleFamilyTieredOut)
						{
							System.Console.WriteLine(field.URIName());
						}
					}
				}
			}
		}
		#endregion
	}
}
