/*
 * Static helpers for converters: GetChildren collects a record's existing child nodes named by a
 * map item, and AssertOnlyOne checks that a converter received exactly one node.
 */
using System;
using System.Collections.Generic;
using BL.MapOfSyncProperties;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using BL.RFHooks;

namespace BL.RadioDataHandler {
	public class SyncDataUtility {
		public static List<INode> GetChildren(IRecord BLRecord, RadioDataHandler.Interface.MapOfSyncItem mapItem) {
			List<INode> result = new List<INode>();
			foreach (var itemName in mapItem.ChildItemNames) {
				// Names with no child on the record are skipped, so the result can be shorter than
				// ChildItemNames or empty.
				INode BLnode = (INode)BLRecord.GetChild(itemName);
				if (BLnode != null) {
					result.Add(BLnode);
				}
			}
			return result;
		}

		/// <summary>
		/// Prints the message to the console before throwing ArgumentException; a list holding one
		/// null element passes.
		/// </summary>
		public static void AssertOnlyOne(List<INode> blNodes) {
			if (blNodes == null || blNodes.Count == 0) {
				string firstMistakeMessage = "blNodes shall not be null or empty.";
				Console.WriteLine(firstMistakeMessage);
				throw new ArgumentException(firstMistakeMessage);
			}
			if (blNodes.Count != 1) {
				string firstMistakeMessage = "blNodes.count shall be only one.";
				Console.WriteLine(firstMistakeMessage);
				throw new ArgumentException(firstMistakeMessage);
			}
		}
	}
}
