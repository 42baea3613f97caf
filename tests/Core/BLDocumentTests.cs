/*
 * Exercises BL.Core's document model on a fresh configuration document per test. NewDocument
 * builds the sets and fields while the document is in construct mode, appends the records and then
 * switches it to edit mode. Each test then drives one behaviour on that document: path lookup,
 * value checks, record operations, undo and redo, change logs, edit modes, XML round trips,
 * cloning, comparison, summaries and construct-mode deletes. Channels looks the channel set up
 * afresh from a document's root, so the same helper works on clones and loaded copies. All tests
 * share one factory instance, and Dispose asks it to dispose its documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BL.Core;
using BL.Core.Interface;
using BL.Core.Service;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Xunit;

namespace Security.Tests.Core
{
    /// <summary>
    /// The jobs of the BL document, each through BL.Core's own code on a document built by the factories.
    /// </summary>
    public class BLDocumentTests : IDisposable
    {
        /// <summary>
        /// Shared singleton, so every test creates, clones and loads its documents through the same
        /// factory instance.
        /// </summary>
        private readonly IDocumentFactory factory = DocumentFactorySingleTon.Factory;

        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so
        /// DisposeAllDocument runs once after every test.
        /// </summary>
        public void Dispose()
        {
            factory.DisposeAllDocument();
        }

        /// <summary>
        /// A configuration document: the set "Configs" of one record holds the top set "Channels" (1..4 records)
        /// of an integer "Freq" (1..100 step 1, default 10), a list field "Power" (Low/High), a string "Alias" and,
        /// in each channel, an embedded set "Scan" (0..3) of an integer "Member" (0..9). It holds two channels and
        /// is in edit mode.
        /// </summary>
        internal IBLDocument NewDocument()
        {
            IBLDocument doc = factory.CreateBLDocument(DocMode.Configuration, ProductFamily.XTSSeries);
            // Construct mode holds while the schema is assembled; two later tests call
            // BeginConstructDocument again, and that takes the document out of edit mode.
            factory.BeginConstructDocument(doc);

            // Configs allows exactly one record (min 1, max 1) and Channels hangs under it, so
            // every path to a channel goes through /Configs[0].
            IRecSet configs = NewRecSet("Configs", 1, 1, SetType.Structure);
            doc.Root.AddChild(configs);
            IRecSet channels = NewRecSet("Channels", 1, 4, SetType.TopSet);
            configs.AddChild(channels);
            IIntegerField freq = (IIntegerField)NewField("IntegerField", "Freq");
            // One range given as a {min, max} pair, followed by the step; a later test passes two
            // pairs to get overlapping ranges.
            freq.SetFieldRange(new[] { new[] { 1, 100 } }, 1);
            freq.Default = 10;
            channels.AddChild(freq);
            IListField power = (IListField)NewField("ListField", "Power");
            // Choices are keyed by integer, but Default, Value and ValidChoices all work with the
            // names, listed in this order (Low, High).
            power.ValueChoiceMap = new List<KeyValuePair<int, ValueChoiceInfo>>
            {
                new KeyValuePair<int, ValueChoiceInfo>(0, new ValueChoiceInfo { Name = "Low", Visibility = true }),
                new KeyValuePair<int, ValueChoiceInfo>(1, new ValueChoiceInfo { Name = "High", Visibility = true })
            };
            power.Default = "Low";
            channels.AddChild(power);
            channels.AddChild(NewField("StringField", "Alias"));
            // Scan has a minimum of 0. The summary test appends one Scan record and then counts 4
            // records (1 config, 2 channels, 1 scan), which shows no Scan record exists before
            // that append.
            IRecSet scan = NewRecSet("Scan", 0, 3, SetType.EmbededSet);
            channels.AddChild(scan);
            IIntegerField member = (IIntegerField)NewField("IntegerField", "Member");
            member.SetFieldRange(new[] { new[] { 0, 9 } }, 1);
            scan.AddChild(member);

            // Records are added only after the whole schema is in place. Configs gets its record
            // first because Channels is reached through /Configs[0].
            configs.AppendRecordsWiChildSet(1);
            // Two channels out of the allowed 1..4; both start with Freq 10 and Power Low from the
            // defaults.
            Channels(doc).AppendRecordsWiChildSet(2);
            // Undo, dirty state and change logs are all tested in edit mode. The undo test shows
            // that building the document left no steps to undo.
            factory.BeginEditDocument(doc);
            return doc;
        }

        /// <summary>
        /// Min and max are the set's record-count limits: Channels refuses a fifth record and
        /// refuses to drop below one.
        /// </summary>
        private static IRecSet NewRecSet(string name, int min, int max, SetType type)
        {
            IRecSet set = ElementFactorySingleton.Factory.CreateRecSet(name, min, max);
            set.RecSetType = type;
            set.ResideProductFamily = ProductFamily.XTSSeries;
            return set;
        }

        /// <summary>
        /// Marks the field with the document's product family, both as where it resides and as the
        /// family it is packed for.
        /// </summary>
        private static IField NewField(string type, string name)
        {
            IField field = ElementFactorySingleton.Factory.CreateField(type, name);
            field.ResideProductFamily = ProductFamily.XTSSeries;
            field.PackUsedProductFamily = ProductFamily.XTSSeries;
            return field;
        }

        /// <summary>
        /// [0] selects the single Configs record; the last segment names the set itself and carries
        /// no index.
        /// </summary>
        private static IRecSet Channels(IBLDocument doc)
        {
            return doc.Root.GetRecSetByAbsOrRelPath("/Configs[0]/Channels");
        }

        [Fact]
        public void NodesAreFoundByAbsoluteAndRelativePath()
        {
            IBLDocument doc = NewDocument();
            // The set indexer returns records by 0-based position.
            IRecord second = Channels(doc)[1];

            // An index on the last segment resolves to a record rather than to the set.
            Assert.Same(second, doc.Root.GetNode("/Configs[0]/Channels[1]"));
            Assert.Same(second.GetField("Freq"), doc.Root.GetField<IIntegerField>("/Configs[0]/Channels[1]/Freq"));
            // Relative walk from channel 1's Freq: '..' goes to record Channels[1], '..[0]' to its
            // set and then its record 0, and 'Alias' to that record's field.
            Assert.Same(Channels(doc)[0].GetField("Alias"), second.GetField("Freq").GetNode("../..[0]/Alias"));
            // A set name without an index yields the set node, whether it is given relative to a
            // record or as an absolute path.
            Assert.Same(second.GetRecSetByAbsOrRelPath("Scan"), doc.Root.GetNode("/Configs[0]/Channels[1]/Scan"));
        }

        [Fact]
        public void FieldValuesAreCheckedAgainstRangeStepAndChoices()
        {
            IBLDocument doc = NewDocument();
            IRecord channel = Channels(doc)[0];
            IIntegerField freq = channel.GetField<IIntegerField>("Freq");
            IListField power = channel.GetField<IListField>("Power");

            // Fresh records carry the Freq default of 10.
            Assert.Equal(10, freq.Value);
            freq.Value = 55;
            Assert.Equal(55, freq.Value);
            Assert.True(freq.Valid);

            // 200 is outside 1..100. The value is still stored, as the next check reads it back,
            // but the field reports itself invalid.
            freq.Value = 200;
            Assert.False(freq.Valid);

            // With ForceValueInRange the out-of-range 300 is refused outright rather than clamped
            // to 100, so the earlier 200 remains.
            freq.ForceValueInRange = true;
            freq.Value = 300;
            Assert.Equal(200, freq.Value);

            freq.ForceValueInRange = false;
            // New range 0..100 with step 5: 7 lies between 5 and 10 and is off the step, while 35
            // is seven steps of 5.
            freq.SetFieldRange(new[] { new[] { 0, 100 } }, 5);
            freq.Value = 7;
            Assert.False(freq.Valid);
            freq.Value = 35;
            Assert.True(freq.Valid);

            Assert.Equal(new[] { "Low", "High" }, power.ValidChoices);
            power.Value = "High";
            Assert.True(power.Valid);
            // An unknown choice name is kept but marked invalid, and InvalidError carries the
            // not-in-choices code.
            power.Value = "Medium";
            Assert.False(power.Valid);
            Assert.Equal(CPSErrorCodes.PST_SYSTEM_THEOREM_VALUE_NOT_IN_CHOICES, power.InvalidError.MsgCode);
        }

        [Fact]
        public void RecordsAreAppendedInsertedCopiedMovedSortedAndDeletedWithinTheirCountLimits()
        {
            IBLDocument doc = NewDocument();
            IRecSet channels = Channels(doc);
            channels[0].GetField<IIntegerField>("Freq").Value = 30;
            channels[1].GetField<IIntegerField>("Freq").Value = 20;

            // The copy joins the same set and keeps the source's field values, but it gets its own
            // UUID.
            IRecord copy = channels.CopySpecifiedRecord(channels[0]);
            Assert.Equal(3, channels.TotalNum);
            Assert.Equal(30, copy.GetField<IIntegerField>("Freq").Value);
            Assert.NotEqual(channels[0].UUID, copy.UUID);

            // The new record takes the defaults (Freq 10) and brings the set to its max of 4.
            // Another append is therefore refused, both by the check and by the call itself.
            IRecord appended = channels.AppendRecordWiChildSet();
            Assert.Equal(4, channels.TotalNum);
            Assert.Equal(10, appended.GetField<IIntegerField>("Freq").Value);
            Assert.False(channels.CanAppendRecords(1));
            Assert.Throws<CommonException>(() => channels.AppendRecordWiChildSet());

            // Moves one record from index 3 by an offset of -3, to index 0; the assertion shows
            // that record is the appended one.
            channels.MoveRecord(3, 1, -3);
            Assert.Same(appended, channels[0]);

            // Sorts ascending by Freq: 10 (appended), 20, 30, 30 (original and copy).
            channels.Sort(Comparer<IRecord>.Create((a, b) =>
                a.GetField<IIntegerField>("Freq").Value.CompareTo(b.GetField<IIntegerField>("Freq").Value)));
            Assert.Equal(new[] { 10, 20, 30, 30 }, channels.Select(r => r.GetField<IIntegerField>("Freq").Value));

            // The UUID list is built before the delete runs, so it names the two lowest records,
            // with Freq 10 and 20.
            channels.DelRecords(new List<string> { channels[0].UUID, channels[1].UUID });
            Assert.Equal(2, channels.TotalNum);
            CommonErrorCode error;
            // Deleting both remaining records would drop below Channels' minimum of 1, so the
            // check fails with SetRecordsExceedMinNum.
            Assert.False(channels.CanDelRecords(channels.ToList(), out error));
            Assert.Equal(CommonErrorCode.SetRecordsExceedMinNum, error);
        }

        [Fact]
        public void ChangesAreUndoneRedoneAndUndoneAllTogetherWithGroupedActions()
        {
            IBLDocument doc = NewDocument();
            IRecSet channels = Channels(doc);
            IIntegerField freq = channels[0].GetField<IIntegerField>("Freq");

            // Two separate edits make two undo steps, undone in reverse order: first the append,
            // then the value.
            freq.Value = 40;
            channels.AppendRecordWiChildSet();
            Assert.True(doc.CanUndo());

            doc.Undo();
            Assert.Equal(2, channels.TotalNum);
            doc.Undo();
            Assert.Equal(10, freq.Value);
            // No step is left, so the records built before edit mode were not recorded.
            Assert.False(doc.CanUndo());
            doc.Redo();
            Assert.Equal(40, freq.Value);

            // Changes made between BeginAction and EndAction form one step, so a single Undo
            // restores both fields, to 40 and to the default 10.
            doc.BeginAction();
            freq.Value = 50;
            channels[1].GetField<IIntegerField>("Freq").Value = 60;
            doc.EndAction();
            doc.Undo();
            Assert.Equal(40, freq.Value);
            Assert.Equal(10, channels[1].GetField<IIntegerField>("Freq").Value);

            // The only step left is the redone 40; UndoAllOperations reverts it to 10 and leaves
            // nothing to undo.
            doc.UndoAllOperations();
            Assert.Equal(10, freq.Value);
            Assert.False(doc.CanUndo());
        }

        [Fact]
        public void DirtyStateAndChangeLogFollowTheEdits()
        {
            IBLDocument doc = NewDocument();
            IRecSet channels = Channels(doc);
            // The records built with the document are its loaded ones, not new data.
            Assert.False(doc.IsEnterEditModeWithNewData());

            // The UUID is read while channels[1] still names the record that is deleted below.
            string deleted = channels[1].UUID;
            // The test calls SetModifyFlag ahead of each of the three edits.
            doc.SetModifyFlag();
            channels[0].GetField<IIntegerField>("Freq").Value = 70;
            doc.SetModifyFlag();
            IRecord added = channels.AppendRecordWiChildSet();
            doc.SetModifyFlag();
            channels.DelRecords(new List<string> { deleted });
            Assert.True(doc.IsDocumentDirty());

            // The log keys records by UUID: the appended record under AddRecods, exactly the
            // deleted one under DelRecords, channel 0 under ValueChangeRecords, and nothing under
            // UnSelectRecords.
            DocChangedLog log = doc.GetDocChangedLog();
            Assert.Contains(added.UUID, log.AddRecods.Keys);
            Assert.Equal(new[] { deleted }, log.DelRecords.Keys);
            Assert.Empty(log.UnSelectRecords);
            Assert.Contains(channels[0].UUID, log.ValueChangeRecords.Keys);

            // SetDocumentClean clears the dirty state and leaves a change log that reports no
            // change.
            doc.SetDocumentClean();
            Assert.False(doc.IsDocumentDirty());
            Assert.False(doc.GetDocChangedLog().IsChanged);
        }

        [Fact]
        public void InvalidNodesAreListedWithTheirMessages()
        {
            IBLDocument doc = NewDocument();
            IRecSet channels = Channels(doc);
            // 500 lies above Freq's range of 1..100.
            channels[1].GetField<IIntegerField>("Freq").Value = 500;
            // A new Scan record in channel 0 gets Member 12, which is above 0..9; that record is
            // the Scan[0] in the path checked below.
            channels[0].GetRecSetByAbsOrRelPath("Scan").AppendRecordWiChildSet().GetField<IIntegerField>("Member").Value = 12;

            // The invalid list is read only after ValidateAllNodes has checked the whole tree.
            doc.ValidateAllNodes();
            IList<INode> invalid = doc.GetInvalidNodeList();

            Assert.Contains(channels[1].GetField("Freq"), invalid);
            Assert.Contains(doc.Root.GetNode("/Configs[0]/Channels[0]/Scan[0]/Member"), invalid);
            // Channel 0's Freq still holds its valid default of 10.
            Assert.DoesNotContain(channels[0].GetField("Freq"), invalid);
            Assert.All(invalid.OfType<IField>(), n => Assert.NotNull(n.InvalidError));
            // The per-record listing holds only nodes under the given record, so channel 1's Freq
            // appears for channel 1 and not for channel 0.
            Assert.Contains(channels[1].GetField("Freq"), doc.GetInvalidNodeListFromRecord(channels[1]));
            Assert.DoesNotContain(channels[1].GetField("Freq"), doc.GetInvalidNodeListFromRecord(channels[0]));
        }

        [Fact]
        public void DocumentModesGovernWhatMayBeEdited()
        {
            IBLDocument doc = NewDocument();
            IRecSet channels = Channels(doc);
            IIntegerField freq0 = channels[0].GetField<IIntegerField>("Freq");
            IIntegerField freq1 = channels[1].GetField<IIntegerField>("Freq");
            Assert.True(factory.IsDocumentReadyForEdit(doc));

            // The suspend and restrict-edit modes are reached through the internal interface.
            IBLDocumentInternal inner = (IBLDocumentInternal)doc;
            freq0.ForceValueInRange = true;
            // 150 exceeds 1..100 and ForceValueInRange refuses it, so the default 10 stays.
            freq0.Value = 150;
            Assert.Equal(10, freq0.Value);
            // In validate-only suspend mode the same 150 is stored despite ForceValueInRange.
            inner.EnterEditSuspendModeValidateOnly();
            freq0.Value = 150;
            Assert.Equal(150, freq0.Value);
            inner.ExitEditSuspendModeValidateOnly();

            // Until EndRestrictEdit only channels[0] may change, so writing channel 1's Freq
            // throws.
            inner.BeginRestrictEdit(channels[0]);
            freq0.Value = 20;
            Assert.Throws<CommonException>(() => freq1.Value = 20);
            inner.EndRestrictEdit();
            freq1.Value = 20;
            Assert.Equal(20, freq1.Value);

            BLDocument locked = (BLDocument)doc;
            // The test thread holds the lock, so a Lock call from a second thread throws. The
            // exception is captured in that thread and checked here after Join.
            locked.Lock();
            CommonException other = null;
            var thread = new System.Threading.Thread(() => other = Assert.Throws<CommonException>(() => locked.Lock()));
            thread.Start();
            thread.Join();
            // Unlock comes before the assertion, so the lock is released even if the check fails.
            locked.Unlock();
            Assert.Equal(CommonErrorCode.MulitpleThreadGetLocked, other.ErrorCode);

            // Back in construct mode the document is neither in edit mode nor ready for edit;
            // BeginEditDocument brings edit mode back.
            factory.BeginConstructDocument(doc);
            Assert.False(doc.IsEditMode);
            Assert.False(factory.IsDocumentReadyForEdit(doc));
            factory.BeginEditDocument(doc);
            Assert.True(doc.IsEditMode);
        }

        [Fact]
        public void DocumentSavedToXmlLoadsBackWithItsRecordsAndValues()
        {
            IBLDocument doc = NewDocument();
            // Non-default values on channel 1 show that stored values are reloaded, not just the
            // defaults.
            Channels(doc)[1].GetField<IIntegerField>("Freq").Value = 77;
            Channels(doc)[1].GetField<IListField>("Power").Value = "High";
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");

            // Besides the file itself, the save writes a companion file named file +
            // ".format.xml", which is checked below.
            factory.SerializeDocumentToXmlFile(doc, file, true);
            // The document is rebuilt from the XML text and then put into edit mode, as
            // NewDocument does.
            IBLDocument loaded = factory.DeserializeDocumentFromXml(File.ReadAllText(file));
            factory.BeginEditDocument(loaded);

            Assert.True(File.Exists(file + ".format.xml"));
            // Both files are deleted before the value checks, so a failing check leaves neither
            // behind.
            File.Delete(file);
            File.Delete(file + ".format.xml");
            Assert.Equal(2, Channels(loaded).TotalNum);
            // Record UUIDs survive the round trip, and so do DocMode and ProductLine.
            Assert.Equal(Channels(doc)[1].UUID, Channels(loaded)[1].UUID);
            Assert.Equal(77, Channels(loaded)[1].GetField<IIntegerField>("Freq").Value);
            Assert.Equal("High", Channels(loaded)[1].GetField<IListField>("Power").Value);
            Assert.Equal(DocMode.Configuration, loaded.DocMode);
            Assert.Equal(ProductFamily.XTSSeries, loaded.ProductLine);
        }

        [Fact]
        public void ClonedDocumentIsEditedApartFromItsSource()
        {
            IBLDocument doc = NewDocument();
            Channels(doc)[0].GetField<IIntegerField>("Freq").Value = 33;

            // The clone comes back in edit mode, and its edits stay in the clone: the source keeps
            // 33 and 2 records, while the clone has 44 and 3.
            IBLDocument clone = factory.CloneDocument(doc);
            Channels(clone)[0].GetField<IIntegerField>("Freq").Value = 44;
            Channels(clone).AppendRecordWiChildSet();

            Assert.True(clone.IsEditMode);
            Assert.Equal(33, Channels(doc)[0].GetField<IIntegerField>("Freq").Value);
            Assert.Equal(44, Channels(clone)[0].GetField<IIntegerField>("Freq").Value);
            Assert.Equal(2, Channels(doc).TotalNum);
            Assert.Equal(3, Channels(clone).TotalNum);
        }

        [Fact]
        public void DocumentIsComparedWithItsBackupAndWithAnotherDocument()
        {
            IBLDocument doc = NewDocument();
            // The clone and the backup are both taken before the edit, so each holds Freq 10 for
            // channel 1.
            IBLDocument other = factory.CloneDocument(doc);
            DocumentBackUpResult backup = factory.DoBackUpDocument(doc);

            IIntegerField freq = Channels(doc)[1].GetField<IIntegerField>("Freq");
            freq.Value = 66;

            // The results may include non-field nodes, but exactly one field result must appear:
            // the edited Freq, with its old and new values keyed by "Value".
            CompareResult changed = Assert.Single(factory.CmpDocumentWithBackUpData(doc, backup), r => r.Node is IField);
            Assert.Same(freq, changed.Node);
            Assert.Equal(10, changed.OldValues["Value"]);
            Assert.Equal(66, changed.NewValues["Value"]);

            // Compared with the unedited clone, the same single field difference shows up.
            CompareResult fromOther = Assert.Single(factory.CmpDocumentWithOtherDocument(doc, other), r => r.Node is IField);
            Assert.Same(freq, fromOther.Node);
        }

        [Fact]
        public void SummaryCountsTheSetsRecordsAndFields()
        {
            IBLDocument doc = NewDocument();
            Channels(doc)[0].GetRecSetByAbsOrRelPath("Scan").AppendRecordWiChildSet();

            int sets, records, fields;
            string detail;
            factory.GetSummaryDataOfDocument(doc, out sets, out records, out fields, out detail);

            Assert.Equal(3, sets);
            // Records: 1 config, 2 channels and 1 scan make 4. Fields: Freq, Power and Alias in
            // each of two channels plus the one Member make 3 + 3 + 1 = 7.
            Assert.Equal(4, records);
            Assert.Equal(7, fields);
            Assert.Contains("Channels", detail);
        }

        [Fact]
        public void RecordsLeftAfterADeleteInConstructModeAreRenumbered()
        {
            IBLDocument doc = NewDocument();
            IRecSet channels = Channels(doc);
            // Back in construct mode, two more channels make four, at indices 0..3, and the last
            // one is kept for the check.
            factory.BeginConstructDocument(doc);
            channels.AppendRecordsWiChildSet(2);
            IRecord last = channels[3];

            // Removes the records at indices 1 and 2; the record from index 3 moves to index 1,
            // and its RecNum follows it to 1.
            channels.DelRecordsInConstructMode(1, 2);

            Assert.Same(last, channels[1]);
            Assert.Equal(1, last.RecNum);
        }

        [Fact]
        public void ConfigurationDocumentWithoutConfigsHasNoTopSets()
        {
            IBLDocument doc = factory.CreateBLDocument(DocMode.Configuration, ProductFamily.XTSSeries);

            // The document is created but never constructed, so with no Configs set the list is
            // empty; Assert.Empty also shows it is not null.
            Assert.Empty(doc.GetTopSetList());
        }

        [Fact]
        public void ValueOnTheStepOfOneOfOverlappingRangesIsValid()
        {
            IIntegerField freq = Channels(NewDocument())[0].GetField<IIntegerField>("Freq");
            // 55 lies in both 0..100 and 52..60 and is on the step of 0..100 (50, 55, 60).
            // Matching one of the ranges is enough for a valid value.
            freq.SetFieldRange(new[] { new[] { 0, 100 }, new[] { 52, 60 } }, 5);

            freq.Value = 55;

            Assert.True(freq.Valid);
        }
    }
}
