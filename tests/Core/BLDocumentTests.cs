using System;
using BL.Core.Interface;
using BL.Core.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Xunit;

namespace Security.Tests.Core
{
    public class BLDocumentTests
    {
        /// <summary>
        /// A document with one top set "Channels" (0..4 records) of an integer "Freq" (1..100, step 1) and a
        /// string "Alias", built through the factories and brought into edit mode.
        /// </summary>
        internal static IBLDocument NewDocument()
        {
            IDocumentFactory factory = DocumentFactorySingleTon.Factory;
            IBLDocument doc = factory.CreateBLDocument(DocMode.Configuration, ProductFamily.XTSSeries);
            factory.BeginConstructDocument(doc);

            IRecSet channels = ElementFactorySingleton.Factory.CreateRecSet("Channels", 0, 4);
            channels.RecSetType = SetType.TopSet;
            doc.Root.AddChild(channels);
            IIntegerField freq = (IIntegerField)ElementFactorySingleton.Factory.CreateField("IntegerField", "Freq");
            freq.SetFieldRange(new[] { new[] { 1, 100 } }, 1);
            freq.Default = 10;
            channels.AddChild(freq);
            channels.AddChild(ElementFactorySingleton.Factory.CreateField("StringField", "Alias"));

            factory.BeginEditDocument(doc);
            return doc;
        }

        [Fact]
        public void Smoke()
        {
            IBLDocument doc = NewDocument();
            IRecSet channels = doc.Root.GetRecSetByAbsOrRelPath("/Channels");
            IRecord rec = channels.AppendRecordWiChildSet();
            Assert.Equal(1, channels.TotalNum);
            IIntegerField f = rec.GetField<IIntegerField>("Freq");
            Assert.Equal(10, f.Value);
            f.Value = 20;
            Assert.Equal(20, doc.Root.GetField<IIntegerField>("/Channels[0]/Freq").Value);
        }
    }
}
